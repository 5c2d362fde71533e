/*
 * Abstract wizard footer control that keeps the form-side wizard interface it was created with and
 * requires each subclass to supply its cancel button.
 */
using System.Windows.Forms;

using MissionGen.WizardLogic;

namespace MissionGen.Forms
{
    public abstract class WW2WizardBottomButtonsBase : UserControl
    {
        protected readonly IWW2WizardInterfaceForForm _owner;

        public WW2WizardBottomButtonsBase(IWW2WizardInterfaceForForm owner)
        {
            _owner = owner;
        }

        public abstract Button CancelButton { get; }
    }
}
