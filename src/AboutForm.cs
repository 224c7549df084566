/*
 * Shows an about dialog whose label texts and layout come from the form's resources, then
 * overwrites some of them on Load with data from the executing assembly's metadata and from the
 * loaded service-provider file. InitializeComponent must run in the constructor before Load,
 * because AboutForm_Load writes into the labels it creates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace CellularDataSetup
{
    public class AboutForm : Form
    {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblSoftwareVersion = new System.Windows.Forms.Label();
            this.lblXmlFileVersion = new System.Windows.Forms.Label();
            this.lblAppName = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // lblSoftwareVersion
            // 
            resources.ApplyResources(this.lblSoftwareVersion, "lblSoftwareVersion");
            this.lblSoftwareVersion.Name = "lblSoftwareVersion";
            // 
            // lblXmlFileVersion
            // 
            resources.ApplyResources(this.lblXmlFileVersion, "lblXmlFileVersion");
            this.lblXmlFileVersion.Name = "lblXmlFileVersion";
            // 
            // lblAppName
            // 
            resources.ApplyResources(this.lblAppName, "lblAppName");
            this.lblAppName.Name = "lblAppName";
            // 
            // AboutForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblAppName);
            this.Controls.Add(this.lblXmlFileVersion);
            this.Controls.Add(this.lblSoftwareVersion);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Menu = this.mainMenu1;
            this.Name = "AboutForm";
            this.Load += new System.EventHandler(this.AboutForm_Load);
            this.ResumeLayout(false);

        }
        #endregion
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblSoftwareVersion;
        private System.Windows.Forms.Label lblXmlFileVersion;
        private System.Windows.Forms.Label lblAppName;
        #region Public Members
        public AboutForm()
        {
            InitializeComponent();
        }
        #endregion

        #region Private Functions
        #region Events

        /// <summary>
        /// Runs once when the form loads. The application name and version come from the executing
        /// assembly's AssemblyName. The XML file version is read from
        /// AppData.theServiceProvidersFile, so that file must already be loaded when this dialog
        /// opens.
        /// </summary>
        private void AboutForm_Load(object sender, EventArgs e)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            AssemblyName asn = asm.GetName();

            lblAppName.Text = asn.Name;

            Object[] o;
            o = asm.GetCustomAttributes(false);

            // The type test is exact, so a subclass of either attribute does not match. When an
            // attribute is missing, its label keeps the text applied from the resources.
            foreach (Object attr in o)
            {
                if (attr.GetType() == typeof(AssemblyCopyrightAttribute))
                {
                    label1.Text = (((AssemblyCopyrightAttribute)attr).Copyright);
                }
                else if (attr.GetType() == typeof(AssemblyCompanyAttribute))
                {
                    label2.Text = ((AssemblyCompanyAttribute)attr).Company;
                }
            }

            // Gives the full dotted assembly version, such as 1.2.0.0.
            lblSoftwareVersion.Text = asn.Version.ToString();
            lblXmlFileVersion.Text = AppData.theServiceProvidersFile.Version;
        }
        #endregion
        #endregion
    }
}
