using System;
using System.IO;
using System.Windows.Forms;

namespace CampaignEditor.Forms
{
	/// <summary>
	/// Asks for the folder name of a new user campaign. The name also becomes the campaign's SID,
	/// so an empty name, a name with spaces and the name of an existing folder are refused.
	/// </summary>
	public class CampaignNewNameForm : Form
	{
		private Label labelName;
		private TextBox textBoxName;
		private Label labelError;
		private Button buttonOK;
		private Button buttonCancel;

		public CampaignNewNameForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The folder name entered; valid once the dialog has returned OK.
		/// </summary>
		public string GetDirName()
		{
			return textBoxName.Text;
		}

		private void InitializeComponent()
		{
			this.labelName = new Label();
			this.textBoxName = new TextBox();
			this.labelError = new Label();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();

			this.labelName.Location = new System.Drawing.Point(12, 12);
			this.labelName.Size = new System.Drawing.Size(300, 18);
			this.labelName.Text = "Campaign folder name:";

			this.textBoxName.Location = new System.Drawing.Point(12, 32);
			this.textBoxName.Size = new System.Drawing.Size(300, 20);
			this.textBoxName.Name = "textBoxName";

			this.labelError.Location = new System.Drawing.Point(12, 58);
			this.labelError.Size = new System.Drawing.Size(300, 18);
			this.labelError.ForeColor = System.Drawing.Color.Red;
			this.labelError.Name = "labelError";

			this.buttonOK.Location = new System.Drawing.Point(156, 82);
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.Text = "OK";
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new EventHandler(buttonOK_Click);

			this.buttonCancel.Location = new System.Drawing.Point(237, 82);
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.DialogResult = DialogResult.Cancel;

			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(324, 117);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.labelError);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "New user campaign";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Closes with OK only for a usable name; otherwise the reason is shown and the dialog
		/// stays open.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e)
		{
			string name = textBoxName.Text;
			string error = null;
			if (name.Length == 0)
			{
				error = "Enter a folder name";
			}
			else if (name.IndexOf(' ') >= 0)
			{
				error = "The name must not contain spaces";
			}
			else if (Directory.Exists(Path.GetDirectoryName(CampaignManager.GetCampaignXmlFilePath(name))))
			{
				error = "The folder " + name + " already exists";
			}

			labelError.Text = error;
			if (error == null)
			{
				DialogResult = DialogResult.OK;
			}
		}
	}
}
