namespace CellularDataSetup {
    partial class FormEditServProv {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemProvider = new System.Windows.Forms.MenuItem();
            this.menuItemAddProvider = new System.Windows.Forms.MenuItem();
            this.menuItemEditProv = new System.Windows.Forms.MenuItem();
            this.menuItemRemoveProvider = new System.Windows.Forms.MenuItem();
            this.menuItemPlan = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.listBoxProviders = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItemProvider);
            this.mainMenu1.MenuItems.Add(this.menuItemPlan);
            // 
            // menuItemProvider
            // 
            this.menuItemProvider.MenuItems.Add(this.menuItemAddProvider);
            this.menuItemProvider.MenuItems.Add(this.menuItemEditProv);
            this.menuItemProvider.MenuItems.Add(this.menuItemRemoveProvider);
            this.menuItemProvider.Text = "Provider";
            // 
            // menuItemAddProvider
            // 
            this.menuItemAddProvider.Text = "New";
            this.menuItemAddProvider.Click += new System.EventHandler(this.menuItemAddProvider_Click);
            // 
            // menuItemEditProv
            // 
            this.menuItemEditProv.Text = "Edit";
            this.menuItemEditProv.Click += new System.EventHandler(this.menuItemEditProv_Click);
            // 
            // menuItemRemoveProvider
            // 
            this.menuItemRemoveProvider.Text = "Remove";
            this.menuItemRemoveProvider.Click += new System.EventHandler(this.menuItemRemoveProvider_Click);
            // 
            // menuItemPlan
            // 
            this.menuItemPlan.Text = "Help";
            this.menuItemPlan.Click += new System.EventHandler(this.menuItemHelpLeft_Click);
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(640, 40);
            this.label1.Text = "Service Providers";
            // 
            // listBoxProviders
            // 
            this.listBoxProviders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxProviders.Location = new System.Drawing.Point(0, 40);
            this.listBoxProviders.Name = "listBoxProviders";
            this.listBoxProviders.Size = new System.Drawing.Size(640, 321);
            this.listBoxProviders.TabIndex = 9;
            // 
            // FormEditServProv
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(640, 376);
            this.Controls.Add(this.listBoxProviders);
            this.Controls.Add(this.label1);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormEditServProv";
            this.Text = "CellStart";
            this.Load += new System.EventHandler(this.FormEditServProv_Load);
            this.Closed += new System.EventHandler(this.FormEditServProv_Closed);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.MenuItem menuItemProvider;
        private System.Windows.Forms.MenuItem menuItemAddProvider;
        private System.Windows.Forms.MenuItem menuItemRemoveProvider;
        private System.Windows.Forms.MenuItem menuItemPlan;
        private System.Windows.Forms.MenuItem menuItemEditProv;
        private System.Windows.Forms.ListBox listBoxProviders;
    }
}
