/*
 * Windows Forms window showing text set through Message in one rich text box that fills its client
 * area.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace Editor.Utils
{
	public class LogWindow : System.Windows.Forms.Form
	{
		public string Message
		{
			// Replaces all existing text rather than appending; Message has no getter.
			set { m_textBox.Text = value; }
		}

		public LogWindow()
			: base()
		{
			InitializeComponent();
		}

		private System.Windows.Forms.RichTextBox m_textBox;

		private void InitializeComponent()
		{
			this.m_textBox = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// m_textBox
			// 
			m_textBox.Dock = System.Windows.Forms.DockStyle.Fill;
			m_textBox.Location = new System.Drawing.Point(0, 0);
			m_textBox.Name = "m_textBox";
			m_textBox.Size = new System.Drawing.Size(648, 310);
			m_textBox.TabIndex = 1;
			m_textBox.Text = "";
			// 
			// PopupLogForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(648, 310);
			this.Controls.Add(this.m_textBox);
			this.Name = "PopupLogForm";
			this.Text = "PopupLogForm";
			this.ResumeLayout(false);
		}
	}
}
