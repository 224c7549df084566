using System;
using System.Windows.Forms;

namespace CellularDataSetup
{
	/// <summary>
	/// Sets the modem to the plan's global mode on a worker thread while telling the user so.
	/// DialogResult is OK when the mode was set, Cancel when it could not be.
	/// </summary>
	public class FormApplyingConfig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;

		// Fields
		public CalvenexPhoneExt calvenex;
		public ServiceProvider Provider;
		public ServicePlan Plan;

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Name = "label1";
			this.label1.Text = "Setting the modem...";
			// 
			// FormApplyingConfig
			this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(640, 376);
			this.Controls.Add(this.label1);
			this.Location = new System.Drawing.Point(0, 52);
			this.Menu = this.mainMenu1;
			this.Name = "FormApplyingConfig";
			this.Text = "Applying Configuration";
			this.Load += new System.EventHandler(this.FormApplyingConfig_Load);
			this.ResumeLayout(false);
		}
		#endregion

		public FormApplyingConfig()
		{
			InitializeComponent();
		}

		private void FormApplyingConfig_Load(object sender, System.EventArgs e)
		{
			this.label1.Text = "Setting the modem to " + Plan.GlobalMode + " mode for " + Provider.Name + " " + Plan.Name + ". Please wait...";
			Cursor.Current = Cursors.WaitCursor;
			calvenex.StartConfigThread(this, new EventHandler(this.ConfigDone), Plan.GlobalMode);
		}

		// The result of the mode change arrives as sender.
		private void ConfigDone(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.Default;
			if ((bool)sender)
			{
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				MessageBox.Show("The modem could not be set to " + Plan.GlobalMode + " mode.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				this.DialogResult = DialogResult.Cancel;
			}
			this.Close();
		}
	}
}
