namespace CellularDataSetup {
    partial class SplashForm {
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
            this.txtInfo = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.checkBoxDoneShow = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // txtInfo
            // 
            this.txtInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtInfo.Location = new System.Drawing.Point(0, 40);
            this.txtInfo.Multiline = true;
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.ReadOnly = true;
            this.txtInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtInfo.Size = new System.Drawing.Size(640, 298);
            this.txtInfo.TabIndex = 0;
            this.txtInfo.Text = "textBox1";
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(640, 40);
            this.label1.Text = "Notice:";
            // 
            // checkBoxDoneShow
            // 
            this.checkBoxDoneShow.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.checkBoxDoneShow.Location = new System.Drawing.Point(0, 338);
            this.checkBoxDoneShow.Name = "checkBoxDoneShow";
            this.checkBoxDoneShow.Size = new System.Drawing.Size(640, 38);
            this.checkBoxDoneShow.TabIndex = 2;
            this.checkBoxDoneShow.Text = "Do not show this message again.";
            // 
            // SplashForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(640, 376);
            this.Controls.Add(this.txtInfo);
            this.Controls.Add(this.checkBoxDoneShow);
            this.Controls.Add(this.label1);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "SplashForm";
            this.Text = "Splash";
            this.Load += new System.EventHandler(this.SplashForm_Load);
            this.Closed += new System.EventHandler(this.SplashForm_Closed);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TextBox txtInfo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBoxDoneShow;
    }
}
