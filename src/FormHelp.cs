/*
 * Shows the help page CellStartHelp.htm, which sits in the same folder as the running assembly, in
 * a web browser docked to fill the form. A caller can set Bookmark before showing the form. The
 * Load handler appends it to the page URL, so setting it after the form has loaded has no effect.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.IO;


namespace CellularDataSetup
{
	public class FormHelp : System.Windows.Forms.Form
	{
        #region Private Members
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private string _bookmark;
        #endregion


        #region Public Members
        public FormHelp()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Appended verbatim to the URL, so it must carry its own "#". For example, "#setup" yields
        /// .../CellStartHelp.htm#setup. Null leaves the plain page.
        /// </summary>
        public String Bookmark
        {
            get {return _bookmark;}
            set { _bookmark = value; }
        }
        #endregion


        #region Private Functions
        #region Events

        private void FormHelp_Load(object sender, EventArgs e)
        {
            // Location gives the assembly path; its backslashes become forward slashes so the
            // folder can form a file URL.
            String url = "file://" + Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location).Replace("\\", "/") + "/CellStartHelp.htm";

            if (_bookmark != null)
                url = url + _bookmark;

            Uri page = new Uri(url);
            // Navigate starts loading the page and returns at once. The page appears when the
            // browser finishes loading it.
            webBrowser1.Navigate(page);

        }
        #endregion
        #region Support
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();

            this.SuspendLayout();

            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(640, 376);


            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(640, 376);
            this.Controls.Add(this.webBrowser1);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormHelp";
            this.Text = "CellStart Help";
            this.Load += new System.EventHandler(this.FormHelp_Load);
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
    }
}
