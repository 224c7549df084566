namespace CellularDataSetup {
	partial class FormIMEI {
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label_IMEI;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.label_IMEI = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItemCancel);
			this.mainMenu1.MenuItems.Add(this.menuItemHelp);
			// 
			// menuItemCancel
			// 
			this.menuItemCancel.Text = "Cancel";
			this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
			// 
			// menuItemHelp
			// 
			this.menuItemHelp.Text = "Help";
			this.menuItemHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(640, 203);
			this.label1.Text = "If you are buying a new service plan you may need to provide the information below to your service provider.";
			// 
			// label_IMEI
			// 
			this.label_IMEI.Dock = System.Windows.Forms.DockStyle.Top;
			this.label_IMEI.Location = new System.Drawing.Point(0, 203);
			this.label_IMEI.Name = "label_IMEI";
			this.label_IMEI.Size = new System.Drawing.Size(640, 40);
			this.label_IMEI.Text = "IMEI: <not available>";
			// 
			// FormIMEI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(640, 376);
			this.Controls.Add(this.label_IMEI);
			this.Controls.Add(this.label1);
			this.Location = new System.Drawing.Point(0, 52);
			this.Menu = this.mainMenu1;
			this.Name = "FormIMEI";
			this.Text = "Phone Info";
			this.Load += new System.EventHandler(this.FormIMEI_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormIMEI_Closing);
			this.ResumeLayout(false);
		}
	}
}
