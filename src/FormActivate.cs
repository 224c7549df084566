/*
 * Shows a wait message and cursor on load, then starts activation on the modem object with itself
 * and ActivateDone as the callback. It closes with OK or Cancel from the boolean that callback
 * receives. The calvenex, theProv and thePlan fields are all read during Load, so each must be set
 * before the form is shown.
 */
using System;
using System.Windows.Forms;

namespace CellularDataSetup
{
	/// <summary>
	/// Activates the phone with its provider on a worker thread while telling the user so.
	/// DialogResult is OK when activation succeeded, Cancel when it failed.
	/// </summary>
	public class FormActivate : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;

		// Fields
		public CalvenexPhoneExt calvenex;
		public ServiceProvider theProv;
		public ServicePlan thePlan;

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
			this.label1.Text = "Activating the phone...";
			// 
			// FormActivate
			this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(640, 376);
			this.Controls.Add(this.label1);
			this.Location = new System.Drawing.Point(0, 52);
			this.Menu = this.mainMenu1;
			this.Name = "FormActivate";
			this.Text = "Activation";
			this.Load += new System.EventHandler(this.FormActivate_Load);
			this.ResumeLayout(false);
		}
		#endregion

		public FormActivate()
		{
			InitializeComponent();
		}

		private void FormActivate_Load(object sender, System.EventArgs e)
		{
			this.label1.Text = "Activating the phone with " + theProv.Name + " for " + thePlan.Name + ". Please wait...";
			Cursor.Current = Cursors.WaitCursor;
			// The wait cursor set just above stays on until ActivateDone resets it, whether
			// activation succeeded or failed.
			calvenex.StartVerizonActivation(this, new EventHandler(this.ActivateDone));
		}

		// The result of the activation arrives as sender.
		private void ActivateDone(object sender, System.EventArgs e)
		{
			Cursor.Current = Cursors.Default;
			// The result comes boxed in sender, so anything other than a boxed bool makes this
			// cast throw InvalidCastException.
			if ((bool)sender)
			{
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				MessageBox.Show("The phone could not be activated with " + theProv.Name + ".", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				this.DialogResult = DialogResult.Cancel;
			}
			// Closing a modal form ends its ShowDialog call, which returns the DialogResult set
			// just above.
			this.Close();
		}
	}
}
