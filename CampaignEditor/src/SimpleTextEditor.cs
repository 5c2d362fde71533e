/*
 * A type editor that lets the property grid edit a string in a modal window. GetEditStyle asks the
 * grid for the modal style, and EditValue builds a new form on each call with a multi-line text
 * box and OK and Cancel buttons.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace CampaignEditor
{
	/// <summary>
	/// Edits a multi-line text property of the property grid in a modal window
	/// </summary>
	public class SimpleTextEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Returns the edited text on OK and the unchanged value on Cancel.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// The form and the controls added to it are disposed when the using block ends, after
			// the text has been read.
			using (Form form = new Form())
			{
				TextBox textBox = new TextBox();
				textBox.Multiline = true;
				// Enter inserts a line break and does not close the window; the form has no
				// AcceptButton, so OK must be clicked.
				textBox.AcceptsReturn = true;
				textBox.ScrollBars = ScrollBars.Both;
				textBox.Dock = DockStyle.Fill;
				// A value that is not a string, or null, shows an empty box.
				textBox.Text = value as string;

				Button buttonOK = new Button();
				buttonOK.Text = "OK";
				buttonOK.DialogResult = DialogResult.OK;
				Button buttonCancel = new Button();
				buttonCancel.Text = "Cancel";
				buttonCancel.DialogResult = DialogResult.Cancel;
				FlowLayoutPanel buttons = new FlowLayoutPanel();
				// With right-to-left flow and Cancel added first, Cancel sits at the right edge
				// and OK to its left.
				buttons.FlowDirection = FlowDirection.RightToLeft;
				buttons.Dock = DockStyle.Bottom;
				buttons.Height = 32;
				buttons.Controls.Add(buttonCancel);
				buttons.Controls.Add(buttonOK);

				form.Text = context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.DisplayName : "Text";
				form.ClientSize = new System.Drawing.Size(480, 320);
				form.StartPosition = FormStartPosition.CenterParent;
				form.CancelButton = buttonCancel;
				form.Controls.Add(textBox);
				form.Controls.Add(buttons);

				IWindowsFormsEditorService edSvc = provider != null ?
					(IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService)) : null;
				// The editor service shows the window as a dialog of the grid; without a provider
				// or service the form shows itself as a dialog.
				DialogResult result = edSvc != null ? edSvc.ShowDialog(form) : form.ShowDialog();
				if (result == DialogResult.OK)
				{
					return textBox.Text;
				}
			}
			// On Cancel, or when the window is closed, the value passed in is returned unchanged.
			return value;
		}
	}
}
