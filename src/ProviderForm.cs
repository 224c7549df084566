/*
 * Main CellStart window. On Load it checks for a phone radio, loads or imports the
 * service-provider data and the saved app configuration, and closes the form on any failure or
 * refusal. In startup mode it then either restores a completed setup or asks whether to run setup
 * now. Begin Setup walks the user through provider and plan selection, modem mode, activation,
 * IMEI and connection dialogs, and saves the choice in AppData.CurrentConfig. The modem type is
 * detected on first need through the calvenex object and cached in modemType, which steers each
 * later flow.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Status;
using System.IO;

namespace CellularDataSetup
{
    public class ProviderForm : Form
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
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItemBegin = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItemHelp = new System.Windows.Forms.MenuItem();
            this.menuItemAbout = new System.Windows.Forms.MenuItem();
            this.menuItemConnections = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItemEditProviders = new System.Windows.Forms.MenuItem();
            this.menuItemBands = new System.Windows.Forms.MenuItem();
            this.labelProvider = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxProvider = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxPlan = new System.Windows.Forms.TextBox();

            this.SuspendLayout();

            this.mainMenu1.MenuItems.Add(this.menuItemBegin);
            this.mainMenu1.MenuItems.Add(this.menuItem2);

            this.menuItemBegin.Text = "Begin Setup";
            this.menuItemBegin.Click += new System.EventHandler(this.menuItem1_Click);
            this.menuItem2.MenuItems.Add(this.menuItemHelp);
            this.menuItem2.MenuItems.Add(this.menuItemAbout);
            this.menuItem2.MenuItems.Add(this.menuItemConnections);
            this.menuItem2.MenuItems.Add(this.menuItem5);
            this.menuItem2.Text = "Menu";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);

            this.menuItemHelp.Text = "Help";
            this.menuItemHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
            this.menuItemAbout.Text = "About";
            this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
            this.menuItemConnections.Text = "Connections";
            this.menuItemConnections.Click += new System.EventHandler(this.menuItem3_Click);
            this.menuItem5.MenuItems.Add(this.menuItemEditProviders);
            this.menuItem5.MenuItems.Add(this.menuItemBands);
            this.menuItem5.Text = "Advanced";

            this.menuItemEditProviders.Text = "Edit Providers";
            this.menuItemEditProviders.Click += new System.EventHandler(this.menuItemEditProviders_Click);
            this.menuItemBands.Text = "Bands";
            this.menuItemBands.Click += new System.EventHandler(this.menuItemBands_Click);

            this.labelProvider.Location = new System.Drawing.Point(45, 51);
            this.labelProvider.Name = "labelProvider";
            this.labelProvider.Size = new System.Drawing.Size(401, 40);
            this.labelProvider.Text = "Service Provider";

            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(14, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(297, 40);
            this.label1.Text = "Current Settings:";

            this.textBoxProvider.Location = new System.Drawing.Point(45, 97);
            this.textBoxProvider.Name = "textBoxProvider";
            this.textBoxProvider.ReadOnly = true;
            this.textBoxProvider.Size = new System.Drawing.Size(321, 41);
            this.textBoxProvider.TabIndex = 15;

            this.label2.Location = new System.Drawing.Point(45, 141);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(321, 40);
            this.label2.Text = "Plan";

            this.textBoxPlan.Location = new System.Drawing.Point(45, 177);
            this.textBoxPlan.Name = "textBoxPlan";
            this.textBoxPlan.ReadOnly = true;
            this.textBoxPlan.Size = new System.Drawing.Size(321, 41);
            this.textBoxPlan.TabIndex = 17;

            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(640, 376);
            this.Controls.Add(this.textBoxPlan);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxProvider);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelProvider);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "ProviderForm";
            this.Text = "CellStart";
            this.Load += new System.EventHandler(this.ProviderForm_Load);

            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItemBegin;
        /// <summary>
        /// The "Menu" parent of Help, About, Connections and Advanced. Disabling it in
        /// SetDisableState blocks that whole submenu.
        /// </summary>
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.Label labelProvider;
        private System.Windows.Forms.MenuItem menuItemConnections;

        // Mono goes on creating the main form after Load has closed it; a closed form is left alone.
        protected override void OnCreateControl()
        {
            if (IsHandleCreated) base.OnCreateControl();
        }

        #region Public Members
        public ProviderForm()
        {
            InitializeComponent();
        }
        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxProvider;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxPlan;
        private System.Windows.Forms.MenuItem menuItemAbout;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItemEditProviders;
        private System.Windows.Forms.MenuItem menuItemHelp;
        private System.Windows.Forms.MenuItem menuItemBands;

        /// <summary>
        /// Created in ProviderForm_Load after the radio check and handed to every dialog that talks
        /// to the modem.
        /// </summary>
        private CalvenexPhoneExt calvenex;
        /// <summary>
        /// Cached modem type. Each flow queries calvenex only while this equals NONE, so a detected
        /// type is reused for the rest of the form's life.
        /// </summary>
        private CalvenexPhoneExt.MODEMTYPE modemType;

        #region Private Functions
        #region Events
        /// <summary>
        /// When true, hides the current-settings labels and boxes and disables both top-level menu
        /// items, so Begin Setup cannot be re-entered and the submenu stays shut while its dialogs
        /// run. False reverses every step. menuItem1_Click calls it in a pair, at its start and at
        /// its end.
        /// </summary>
        private void SetDisableState(bool disabled)
        {
            if (disabled)
            {
                this.label1.Hide();
                this.label2.Hide();
                this.labelProvider.Hide();
                this.textBoxPlan.Hide();
                this.textBoxProvider.Hide();

                menuItemBegin.Enabled = false;
                menuItem2.Enabled = false;
            }
            else
            {
                this.label1.Show();
                this.label2.Show();
                this.labelProvider.Show();
                this.textBoxPlan.Show();
                this.textBoxProvider.Show();

                menuItemBegin.Enabled = true;
                menuItem2.Enabled = true;
            }
        }

        /// <summary>
        /// Begin Setup handler. Control runs through modal dialogs in order: provider selection,
        /// then, for a PXS8 modem only, mode change, activation and IMEI, then connections. The
        /// result ends in AppData.CurrentConfig. That config is saved twice: once before MainForm
        /// opens, and again with SetupComplete set after MainForm closes.
        /// </summary>
        private void menuItem1_Click(object sender, EventArgs e)
        {
            SetDisableState(true);

            if (modemType == CalvenexPhoneExt.MODEMTYPE.NONE)
            {
                Cursor.Current = Cursors.WaitCursor;

                System.Threading.Thread.Sleep(100);
                // The modem type is queried only while it is still NONE. Once known, it is kept in
                // modemType and reused.
                modemType = calvenex.GetModemType();

                Cursor.Current = Cursors.Default;
            }

            //
            // Select provider and plan
            //
            FormSelectProv theSelectProv = new FormSelectProv();
            // Preselects the saved provider and plan in the selection dialog. If the provider
            // lookup yields null, the plan lookup is skipped and both stay unset.
            if (AppData.CurrentConfig != null && AppData.CurrentConfig.Provider != null)
            {
                theSelectProv.CurProv = AppData.FindServiceProvider(AppData.CurrentConfig.Provider);
                if (theSelectProv.CurProv != null && AppData.CurrentConfig.Plan != null)
                {
                    theSelectProv.CurPlan = AppData.FindServicePlan(theSelectProv.CurProv, AppData.CurrentConfig.Plan);
                }
            }
            // An HC25 modem gets a provider list filtered through FilterCDMAProv. The same type
            // later sets HideCDMAProv on MainForm.
            if (modemType == CalvenexPhoneExt.MODEMTYPE.HC25)
            {
                theSelectProv.FilterCDMAProv = true;
            }
            DialogResult dr = theSelectProv.ShowDialog();
            if (dr == DialogResult.OK)
            {
                // Both a provider and a plan must be chosen. With either missing, nothing is saved
                // and the form is simply re-enabled.
                if (theSelectProv.NewProv != null && theSelectProv.NewPlan != null)
                {
                    // Only a PXS8 modem is configured here. For any other type the flow goes
                    // straight to saving, and dr still holds the selection dialog's OK.
                    if (modemType == CalvenexPhoneExt.MODEMTYPE.PXS8)
                    {
                        //
                        // Configure modem with selected provider and plan
                        //
                        if (calvenex.GetGlobalMode() != theSelectProv.NewPlan.GlobalMode)
                        {
                            // Reached only when the modem's current global mode differs from the
                            // plan's, so picking a plan with the same mode skips reconfiguring.
                            // This dialog's result is not checked.
                            FormApplyingConfig theCfgDlg = new FormApplyingConfig();
                            theCfgDlg.calvenex = calvenex;
                            theCfgDlg.Provider = theSelectProv.NewProv;
                            theCfgDlg.Plan = theSelectProv.NewPlan;
                            theCfgDlg.ShowDialog();
                        }
                        //
                        // Show activation screen
                        //
                        if (theSelectProv.NewProv.Activation != ServiceProvider.ActivationType.None)
                        {
                            // Skipped for providers whose Activation is None. Its result replaces
                            // dr, so a non-OK result here stops the save unless the IMEI dialog
                            // below also runs and returns OK.
                            FormActivate theActDlg = new FormActivate();
                            theActDlg.calvenex = calvenex;
                            theActDlg.theProv = theSelectProv.NewProv;
                            theActDlg.thePlan = theSelectProv.NewPlan;
                            dr = theActDlg.ShowDialog();
                        }
                        //
                        //Display the IMEI dialog box if the mode is GSM
                        //
                        if (theSelectProv.NewPlan.GlobalMode == CalvenexPhoneExt.GLOBALMODE.GSM)
                        {
                            // Shown only for GSM plans. Its result becomes dr, the value the save
                            // step below tests.
                            FormIMEI theIMEIDlg = new FormIMEI();
                            theIMEIDlg.calvenex = calvenex;
                            dr = theIMEIDlg.ShowDialog();
                        }
                    }

                    // dr holds the result of the last dialog shown, in the order selection,
                    // activation, IMEI.
                    if (dr == DialogResult.OK)
                    {
                        //
                        // Select the connections
                        //
                        if (AppData.CurrentConfig == null) AppData.CurrentConfig = new AppConfig();

                        // Names are stored rather than objects. These names are what
                        // ProviderForm_Load shows in the text boxes and what RestoreConfig looks
                        // up again.
                        AppData.CurrentConfig.Provider = theSelectProv.NewProv.Name;
                        AppData.CurrentConfig.Plan = theSelectProv.NewPlan.Name;

                        bool update = false;
                        // Only typical connections are added, and names already present are
                        // skipped. Each new one becomes the default, so the last new one wins:
                        // with typical connections A and B both new, the default ends up as B. A
                        // plan with no connections adds none.
                        if (theSelectProv.NewPlan.connections != null)
                        foreach (ConnectionSetup connSetup in theSelectProv.NewPlan.connections)
                        {
                            if (!connSetup.Typical)
                                continue;

                            // A null Connections list counts as containing nothing, so every
                            // typical connection is added to it.
                            if (AppData.CurrentConfig.Connections == null || !AppData.CurrentConfig.Connections.Contains(connSetup.Name))
                            {
                                AppData.CurrentConfig.AddConnection(connSetup.Name);
                                AppData.CurrentConfig.AutoPickConnection = false;
                                AppData.CurrentConfig.DefaultConnection = connSetup.Name;
                                update = true;
                            }
                        }
                        // The configuration manager is refreshed only when a connection was added.
                        // The config itself is saved either way.
                        if (update)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            GprsCsp.UpdateConfigManager();
                            Cursor.Current = Cursors.Default;
                        }
                        // Saving here, before the disclaimer and MainForm, keeps the provider,
                        // plan and connections however MainForm is closed. SetupComplete stays
                        // unset until after MainForm returns.
                        AppData.SaveAppConfig();

                        this.textBoxProvider.Text = AppData.CurrentConfig.Provider;
                        this.textBoxPlan.Text = AppData.CurrentConfig.Plan;

                        if (!AppData.CurrentConfig.SkipDisclaimer)
                        {
                            SplashForm theSplash = new SplashForm();
                            theSplash.ShowDialog();
                        }

                        Cursor.Current = Cursors.WaitCursor;

                        MainForm theForm = new MainForm();
                        if (modemType == CalvenexPhoneExt.MODEMTYPE.HC25)
                        {
                            theForm.HideCDMAProv = true;
                        }
                        theForm.ShowDialog();

                        // Set after MainForm closes, whatever it returned. From then on, a startup
                        // run offers RestoreConfig instead of asking to run setup.
                        AppData.CurrentConfig.SetupComplete = true;
                        AppData.SaveAppConfig();
                    }
                }
            }

            // Re-enables the form on each path that reaches the end of this method, including a
            // cancelled selection or a non-OK dialog result.
            SetDisableState(false);
        }

        private void menuItem2_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reapplies the saved setup after a cold boot. The modem's mode is compared only when the
        /// saved provider and plan are still found in the provider data. The configuration manager
        /// is always updated.
        /// </summary>
        private void RestoreConfig()
        {
            // Detected the same way as in menuItem1_Click, because this runs from Load before any
            // menu item could have set modemType.
            if (modemType == CalvenexPhoneExt.MODEMTYPE.NONE)
            {
                Cursor.Current = Cursors.WaitCursor;

                System.Threading.Thread.Sleep(100);
                modemType = calvenex.GetModemType();

                Cursor.Current = Cursors.Default;
            }

            if (modemType == CalvenexPhoneExt.MODEMTYPE.PXS8)
            {
                ServiceProvider thePro = AppData.FindServiceProvider(AppData.CurrentConfig.Provider);
                // This lookup passes the saved provider name, not thePro.
                ServicePlan thePlan = AppData.FindServicePlan(AppData.CurrentConfig.Provider, AppData.CurrentConfig.Plan);
                if (thePlan != null && calvenex.GetGlobalMode() != thePlan.GlobalMode)
                {
                    // Only a PXS8 modem whose mode differs from the saved plan's is reconfigured,
                    // as in menuItem1_Click. The activation and IMEI dialogs are not repeated on
                    // restore.
                    FormApplyingConfig theCfgDlg = new FormApplyingConfig();
                    theCfgDlg.calvenex = calvenex;
                    theCfgDlg.Provider = thePro;
                    theCfgDlg.Plan = thePlan;
                    theCfgDlg.ShowDialog();
                }
            }

            Cursor.Current = Cursors.WaitCursor;
            GprsCsp.UpdateConfigManager();
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Each step that fails shows a message, closes the form and returns, so later steps never
        /// run after Close.
        /// </summary>
        private void ProviderForm_Load(object sender, EventArgs e)
        {
            // Without a phone radio nothing else is set up, and calvenex is never created.
            if (SystemState.PhoneRadioPresent == false)
            {
                MessageBox.Show("This device does not have a cellular modem.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                Close();
                return;
            }

            calvenex = new CalvenexPhoneExt();

            // When Program.Import is set, the provider data is imported and saved straight away;
            // otherwise the stored data is loaded. Either way, a failure closes the form.
            if (Program.Import)
            {
                try
                {
                    AppData.ImportServiceProviders();
                    AppData.SaveServiceProviders();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Failed to Import XML file. Please verify the XML is valid and that attributes do not contain any of the following characters: \" < > \\ / * ? |. " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    Close();
                    return;
                }
            }
            else
            {
                try
                {
                    AppData.LoadServiceProviders();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Failed to load service provider XML file. Please verify the XML is valid and that attributes do not contain any of the following characters: \" < > \\ / * ? |. " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    Close();
                    return;
                }
            }
            try
            {
                // Later code still tests AppData.CurrentConfig for null, so a successful load may
                // leave it unset.
                AppData.LoadAppConfig();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to load current configuration XML file. Please verify the XML is valid and that attributes do not contain any of the following characters: \" < > \\ / * ? |. " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                Close();
                return;
            }

            // In startup mode, a completed setup leads to a restore offer and then a close in
            // every case. Otherwise the user is asked whether to run setup now.
            if (Program.Startup)
            {
                if (AppData.CurrentConfig != null && AppData.CurrentConfig.SetupComplete)
                {
                    if (DialogResult.No == MessageBox.Show("Some of your cellular modem's setup was lost when the system was cold booted. Would you like to restore the previous settings?", "CellStart", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
                    {
                        Close();
                        return;
                    }

                    RestoreConfig();
                    MessageBox.Show("Cellular modem setup restored.", "CellStart", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);


                    try
                    {
                        // Once the setup is restored, the CellStartStart.lnk shortcut in the
                        // Startup folder is removed. Any error from the delete is ignored.
                        File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\CellStartStart.lnk");
                    }
                    catch { }

                    Close();
                    return;
                }
                else
                {
                    // Answering No closes the form before the shortcut delete below runs, so this
                    // code leaves the shortcut in the Startup folder.
                    if (DialogResult.No == MessageBox.Show("You cellular modem requires some setup before being used. Would you like to run CellStart now?", "CellStart", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
                    {
                        Close();
                        return;
                    }
                }
            }

            try
            {
                // Reached on a normal launch, or after agreeing to run setup in startup mode. The
                // shortcut is removed and errors are ignored, as above.
                File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.Startup)+ "\\CellStartStart.lnk");
            }
            catch { }

            //
            // Fill the provider and plan data
            //
            if (AppData.CurrentConfig != null)
            {
                if (AppData.CurrentConfig.Provider != null)
                {
                    this.textBoxProvider.Text = AppData.CurrentConfig.Provider;
                }

                if (AppData.CurrentConfig.Plan != null)
                {
                    this.textBoxPlan.Text = AppData.CurrentConfig.Plan;
                }
            }
        }

        /// <summary>
        /// Opens the connections form without choosing a provider.
        /// </summary>
        private void menuItem3_Click(object sender, EventArgs e)
        {
            // A blank AppConfig is created so SkipDisclaimer can be read. It is not saved here.
            if (AppData.CurrentConfig == null) AppData.CurrentConfig = new AppConfig();
            if (!AppData.CurrentConfig.SkipDisclaimer)
            {
                SplashForm theSplash = new SplashForm();
                theSplash.ShowDialog();
            }

            Cursor.Current = Cursors.WaitCursor;

            MainForm theForm = new MainForm();

            if (modemType == CalvenexPhoneExt.MODEMTYPE.NONE)
            {
                // Detected without the 100 ms pause used in the other flows. An HC25 result then
                // hides CDMA providers in MainForm.
                modemType = calvenex.GetModemType();
            }
            if (modemType == CalvenexPhoneExt.MODEMTYPE.HC25)
            {
                theForm.HideCDMAProv = true;
            }
            theForm.ShowDialog();
        }

        private void comboBoxProviders_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void menuItemAbout_Click(object sender, EventArgs e)
        {
            AboutForm dlg = new AboutForm();
            dlg.ShowDialog();
        }

        private void menuItemEditProviders_Click(object sender, EventArgs e)
        {
            FormEditServProv dlg = new FormEditServProv();
            dlg.ShowDialog();
        }

        private void menuItemHelp_Click(object sender, EventArgs e)
        {
            // No Bookmark is set, so the help page opens without a fragment.
            FormHelp theForm = new FormHelp();
            theForm.ShowDialog();
            theForm.Dispose();
        }

        private void menuItemBands_Click(object sender, EventArgs e)
        {
            FormBands theForm = new FormBands();
            // Receives the same calvenex instance the setup flow uses.
            theForm.calvenex = calvenex;
            theForm.ShowDialog();
        }
        #endregion
        #endregion
    }
}
