/*
 * Property-grid editor for Diplomacy values that opens a modal DiplomacyForm listing the mission's
 * game armies. EditValue needs a context with an instance, and a provider that supplies
 * IWindowsFormsEditorService; without them it returns the value untouched. After the dialog
 * closes, the mission is marked modified and the same Diplomacy reference is returned rather than
 * a new value.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using MissionEditor.Forms.Objects;
using MissionEditor.Objects;

namespace MissionEditor.Forms
{
    public class DiplomacyEditor : System.Drawing.Design.UITypeEditor
    {
        private IWindowsFormsEditorService edSvc = null;

        public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
        {
            if (context != null
                 && context.Instance != null
                 && provider != null
                 )
            {

                edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                if (edSvc != null
                    && value is Diplomacy)
                {
                    DiplomacyForm selectForm = new DiplomacyForm();

                    Diplomacy diplomacy = ((Diplomacy)value);
                    Mission mission = diplomacy.Mission;
                    foreach (MissionArmy mArmy in mission.Armies)
                    {
                        if (mArmy.IsGameArmy())
                        {
                            selectForm.AddArmyToList(mArmy);
                        }
                    }

                    // ShowDialog blocks until the form closes. Its result is not checked, so
                    // SetModified runs however the dialog was closed.
                    edSvc.ShowDialog((System.Windows.Forms.Form)selectForm);

                    diplomacy.Mission.SetModified();
                }
            }
            return value;
        }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            if (context != null
                && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return base.GetEditStyle(context);
        }
    }
}
