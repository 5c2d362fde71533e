/*
 * Makes a chosen set of toolbar buttons act as a radio group: it listens to the toolbar's
 * ButtonClick event, presses the clicked member and releases the others. Clicks on buttons outside
 * the set are ignored.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Editor.Windows.Forms
{
	/// <summary>
	/// Makes a group of toolbar buttons behave like radio buttons.
	/// </summary>
	public class ToolBarButtonSwitch : System.ComponentModel.Component
	{
        private ToolBar toolBar = null;

        public ToolBar ToolBar
        {
            get
            {
                return toolBar;
            }
            set
            {
                toolBar = value;
                // Each assignment adds one more subscription, which is also true after the
                // constructor has subscribed.
                toolBar.ButtonClick += new ToolBarButtonClickEventHandler(ButtonClick);
            }
        }

        public ToolBarButton[] Buttons
        {
            get
            {
                return (ToolBarButton[])buttons.ToArray(typeof(ToolBarButton));
            }
            set
            {
                buttons.Clear();
                // Replaces the whole group; the getter returns a copy of it.
                buttons.AddRange(value);
            }
        }


        ArrayList buttons = new ArrayList();

        public ToolBarButtonSwitch()
        {
        }

        public ToolBarButtonSwitch(ToolBar toolBar)
        {
            this.toolBar = toolBar;
            toolBar.ButtonClick += new ToolBarButtonClickEventHandler(ButtonClick);
        }

        public void Add(ToolBarButton button)
        {
            buttons.Add(button);
        }

		private void ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
            // For example, clicking B in {A,B,C} leaves only B pressed; a button outside the group
            // changes nothing.
            if(buttons.Contains(e.Button))
            {
                foreach(ToolBarButton button in buttons)
                    if(button != e.Button)
                        button.Pushed = false;
                    else
                        button.Pushed = true;
            }
		}


    }
}
