/*
 * Shows the disclaimer text from resources; if the box is ticked, closing the form sets
 * SkipDisclaimer and saves the configuration, so AppData.CurrentConfig must already be loaded.
 */
using System;
using System.Windows.Forms;

namespace CellularDataSetup {
    public partial class SplashForm : Form {
        public SplashForm() { InitializeComponent(); }

        private void SplashForm_Load(object sender, EventArgs e) {
            this.Text = "Disclaimer";
            this.txtInfo.Text = CellularDataSetup.Properties.Resources.Disclaimer;
        }

        private void SplashForm_Closed(object sender, EventArgs e) {
            if(this.checkBoxDoneShow.Checked) {
                AppData.CurrentConfig.SkipDisclaimer = true;
                AppData.SaveAppConfig();
            }
        }
    } // partial class SplashForm
} // namespace CellularDataSetup
