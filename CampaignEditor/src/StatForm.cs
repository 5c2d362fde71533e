using System.Windows.Forms;

namespace CampaignEditor
{
	/// <summary>
	/// Shows a statistics table (units per mission) in a read-only grid
	/// </summary>
	public class StatForm : Form
	{
		/// <summary>
		/// The grid; its DataSource is the statistics DataTable
		/// </summary>
		public DataGridView DataGridView;

		public StatForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.DataGridView = new DataGridView();
			this.SuspendLayout();

			this.DataGridView.Dock = DockStyle.Fill;
			this.DataGridView.ReadOnly = true;
			this.DataGridView.AllowUserToAddRows = false;
			this.DataGridView.AllowUserToDeleteRows = false;
			this.DataGridView.Name = "DataGridView";

			this.ClientSize = new System.Drawing.Size(640, 480);
			this.Controls.Add(this.DataGridView);
			this.Name = "StatForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Statistic";
			this.ResumeLayout(false);
		}
	}
}
