/*
 * Shows the radio's frequency bands as check boxes grouped under GSM, WCDMA and CDMA, reads the
 * current band mask from CalvenexPhoneExt and writes a new one back. FormBands_Load must run
 * first: it powers the radio on if needed, records the modem type and global mode, enables,
 * relabels or hides boxes to match, then calls refreshCheckedItems to tick boxes from the radio's
 * mask. menuItem_Apply_Click builds a mask from the boxes with the same modem-dependent mapping,
 * checks it against the global mode, sends it and reads it back to confirm. FormBands_Resize moves
 * the WCDMA and CDMA rows for portrait screens and restores them in landscape.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CellularDataSetup;

namespace CellularDataSetup
{
    public class FormBands : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox checkBoxGSM850;
        private System.Windows.Forms.CheckBox checkBoxGSM900;
        private System.Windows.Forms.CheckBox checkBoxGSM1800;
        private System.Windows.Forms.CheckBox checkBoxGSM1900;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox checkBoxWCDMA1;
        private System.Windows.Forms.CheckBox checkBoxWCDMA2;
        private System.Windows.Forms.CheckBox checkBoxWCDMA3;
        private System.Windows.Forms.CheckBox checkBoxWCDMA4;
        private System.Windows.Forms.CheckBox checkBoxWCDMA5;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox checkBoxCDMA800;
        private System.Windows.Forms.CheckBox checkBoxCDMA1900;
        private System.Windows.Forms.MenuItem menuItem_Apply;
        private System.Windows.Forms.MenuItem menuItem_Help;
        private System.Windows.Forms.Label labelGlobalMode;

        /// <summary>
        /// Public so a caller can pass in an existing phone object before the form loads; if it is
        /// still null at load time, FormBands_Load creates one.
        /// </summary>
        public CalvenexPhoneExt                    calvenex;
        /// <summary>
        /// Stays UNKNOWN until FormBands_Load replaces it; the Apply checks treat UNKNOWN as
        /// needing both a CDMA band and a GSM or WCDMA band.
        /// </summary>
        private CalvenexPhoneExt.GLOBALMODE        globalMode = CalvenexPhoneExt.GLOBALMODE.UNKNOWN;
        /// <summary>
        /// Chooses which band bit each WCDMA box stands for; Load, refresh and Apply all branch on
        /// it the same way, so the three mappings must change together.
        /// </summary>
        private CalvenexPhoneExt.MODEMTYPE         modemType;
        /// <summary>
        /// Last mask read from the radio by refreshCheckedItems; Apply compares it with the mask it
        /// sent to detect bits the radio did not take.
        /// </summary>
        private CalvenexPhoneExt.FREQUENCY_BANDS   currentBands;

        /// <summary>
        /// These four positions are captured on each switch into portrait and written back on the
        /// next switch to landscape, so the landscape layout survives any number of rotations.
        /// </summary>
        private int checkBoxWCDMA5LeftSave          = 0; 
        private int checkBoxWCDMA5TopSave           = 0; 
        private int label5TopSave                   = 0; 
        private int checkBoxCDMATopSave             = 0; 
        /// <summary>
        /// -1 means no resize handled yet, 0 portrait, 1 landscape; it keeps the layout from being
        /// moved twice for the same orientation.
        /// </summary>
        private int previousOrentation              = -1;

        public FormBands()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBoxGSM850 = new System.Windows.Forms.CheckBox();
            this.checkBoxGSM900 = new System.Windows.Forms.CheckBox();
            this.checkBoxGSM1800 = new System.Windows.Forms.CheckBox();
            this.checkBoxGSM1900 = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.checkBoxWCDMA1 = new System.Windows.Forms.CheckBox();
            this.checkBoxWCDMA2 = new System.Windows.Forms.CheckBox();
            this.checkBoxWCDMA3 = new System.Windows.Forms.CheckBox();
            this.checkBoxWCDMA4 = new System.Windows.Forms.CheckBox();
            this.checkBoxWCDMA5 = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.checkBoxCDMA800 = new System.Windows.Forms.CheckBox();
            this.checkBoxCDMA1900 = new System.Windows.Forms.CheckBox();
            this.menuItem_Apply = new System.Windows.Forms.MenuItem();
            this.menuItem_Help = new System.Windows.Forms.MenuItem();
            this.labelGlobalMode = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem_Apply);
            this.mainMenu1.MenuItems.Add(this.menuItem_Help);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(428, 40);
            this.label1.Text = "Select frequency bands to enable:";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 92);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(381, 40);
            this.label3.Text = "GSM (2G) Frequency Bands:";
            // 
            // checkBoxGSM850
            // 
            this.checkBoxGSM850.Location = new System.Drawing.Point(22, 135);
            this.checkBoxGSM850.Name = "checkBoxGSM850";
            this.checkBoxGSM850.Size = new System.Drawing.Size(101, 40);
            this.checkBoxGSM850.TabIndex = 4;
            this.checkBoxGSM850.Text = "850";
            // 
            // checkBoxGSM900
            // 
            this.checkBoxGSM900.Location = new System.Drawing.Point(129, 135);
            this.checkBoxGSM900.Name = "checkBoxGSM900";
            this.checkBoxGSM900.Size = new System.Drawing.Size(102, 40);
            this.checkBoxGSM900.TabIndex = 5;
            this.checkBoxGSM900.Text = "900";
            // 
            // checkBoxGSM1800
            // 
            this.checkBoxGSM1800.Location = new System.Drawing.Point(237, 135);
            this.checkBoxGSM1800.Name = "checkBoxGSM1800";
            this.checkBoxGSM1800.Size = new System.Drawing.Size(113, 40);
            this.checkBoxGSM1800.TabIndex = 6;
            this.checkBoxGSM1800.Text = "1800";
            // 
            // checkBoxGSM1900
            // 
            this.checkBoxGSM1900.Location = new System.Drawing.Point(356, 135);
            this.checkBoxGSM1900.Name = "checkBoxGSM1900";
            this.checkBoxGSM1900.Size = new System.Drawing.Size(115, 40);
            this.checkBoxGSM1900.TabIndex = 7;
            this.checkBoxGSM1900.Text = "1900";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(3, 178);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(367, 40);
            this.label4.Text = "WCDMA (3G) Frequency Bands:";
            // 
            // checkBoxWCDMA1
            // 
            this.checkBoxWCDMA1.Location = new System.Drawing.Point(22, 221);
            this.checkBoxWCDMA1.Name = "checkBoxWCDMA1";
            this.checkBoxWCDMA1.Size = new System.Drawing.Size(108, 40);
            this.checkBoxWCDMA1.TabIndex = 9;
            this.checkBoxWCDMA1.Text = "f1";
            // 
            // checkBoxWCDMA2
            // 
            this.checkBoxWCDMA2.Location = new System.Drawing.Point(129, 221);
            this.checkBoxWCDMA2.Name = "checkBoxWCDMA2";
            this.checkBoxWCDMA2.Size = new System.Drawing.Size(102, 40);
            this.checkBoxWCDMA2.TabIndex = 10;
            this.checkBoxWCDMA2.Text = "f2";
            // 
            // checkBoxWCDMA3
            // 
            this.checkBoxWCDMA3.Location = new System.Drawing.Point(237, 221);
            this.checkBoxWCDMA3.Name = "checkBoxWCDMA3";
            this.checkBoxWCDMA3.Size = new System.Drawing.Size(113, 40);
            this.checkBoxWCDMA3.TabIndex = 11;
            this.checkBoxWCDMA3.Text = "f3";
            // 
            // checkBoxWCDMA4
            // 
            this.checkBoxWCDMA4.Location = new System.Drawing.Point(356, 221);
            this.checkBoxWCDMA4.Name = "checkBoxWCDMA4";
            this.checkBoxWCDMA4.Size = new System.Drawing.Size(115, 40);
            this.checkBoxWCDMA4.TabIndex = 12;
            this.checkBoxWCDMA4.Text = "f4";
            // 
            // checkBoxWCDMA5
            // 
            this.checkBoxWCDMA5.Location = new System.Drawing.Point(477, 221);
            this.checkBoxWCDMA5.Name = "checkBoxWCDMA5";
            this.checkBoxWCDMA5.Size = new System.Drawing.Size(128, 40);
            this.checkBoxWCDMA5.TabIndex = 13;
            this.checkBoxWCDMA5.Text = "f5";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 268);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(381, 40);
            this.label5.Text = "CDMA Frequency Bands:";
            // 
            // checkBoxCDMA800
            // 
            this.checkBoxCDMA800.Location = new System.Drawing.Point(22, 310);
            this.checkBoxCDMA800.Name = "checkBoxCDMA800";
            this.checkBoxCDMA800.Size = new System.Drawing.Size(101, 40);
            this.checkBoxCDMA800.TabIndex = 15;
            this.checkBoxCDMA800.Text = "800";
            // 
            // checkBoxCDMA1900
            // 
            this.checkBoxCDMA1900.Location = new System.Drawing.Point(129, 310);
            this.checkBoxCDMA1900.Name = "checkBoxCDMA1900";
            this.checkBoxCDMA1900.Size = new System.Drawing.Size(200, 43);
            this.checkBoxCDMA1900.TabIndex = 16;
            this.checkBoxCDMA1900.Text = "1900";
            // 
            // menuItem_Apply
            // 
            this.menuItem_Apply.Text = "Apply";
            this.menuItem_Apply.Click += new System.EventHandler(this.menuItem_Apply_Click);
            // 
            // menuItem_Help
            // 
            this.menuItem_Help.Text = "Help";
            this.menuItem_Help.Click += new System.EventHandler(this.menuItem_Help_Click);
            // 
            // labelGlobalMode
            // 
            this.labelGlobalMode.Location = new System.Drawing.Point(3, 40);
            this.labelGlobalMode.Name = "labelGlobalMode";
            this.labelGlobalMode.Size = new System.Drawing.Size(428, 40);
            this.labelGlobalMode.Text = "Global Mode: ";
            // 
            // FormBands
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(640, 376);
            this.Controls.Add(this.labelGlobalMode);
            this.Controls.Add(this.checkBoxCDMA1900);
            this.Controls.Add(this.checkBoxCDMA800);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.checkBoxWCDMA5);
            this.Controls.Add(this.checkBoxWCDMA4);
            this.Controls.Add(this.checkBoxWCDMA3);
            this.Controls.Add(this.checkBoxWCDMA2);
            this.Controls.Add(this.checkBoxWCDMA1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.checkBoxGSM1900);
            this.Controls.Add(this.checkBoxGSM1800);
            this.Controls.Add(this.checkBoxGSM900);
            this.Controls.Add(this.checkBoxGSM850);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormBands";
            this.Text = "Select Bands";
            this.Load += new System.EventHandler(this.FormBands_Load);
            this.Resize += new System.EventHandler(this.FormBands_Resize);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Reads the radio's band mask and sets every visible box from it; called after Load and
        /// after every Apply attempt, so the boxes always end up showing what the radio reports
        /// rather than what the user ticked.
        /// </summary>
        private void refreshCheckedItems()
        {            
            Cursor.Current = Cursors.WaitCursor; 

            // The loop runs 11 times (10 down to 0) with 500 ms between reads, so it can block the
            // UI thread for about five seconds; if every read is INVALID, currentBands keeps that
            // value and the boxes are set from its bits.
            for ( int retryCount = 10; retryCount >= 0; retryCount-- )
            {
                currentBands = calvenex.GetFrequenceBands();
                if ( currentBands != CalvenexPhoneExt.FREQUENCY_BANDS.INVALID )
                {
                    break;
                }
                System.Threading.Thread.Sleep(500);
            }

            // A box is ticked exactly when its bit is present in the mask, so unticking is also
            // applied here.
            checkBoxGSM850.Checked  = ( currentBands & CalvenexPhoneExt.FREQUENCY_BANDS.GSM_850 ) != 0;
            checkBoxGSM900.Checked  = ( currentBands & CalvenexPhoneExt.FREQUENCY_BANDS.GSM_900 ) != 0;
            checkBoxGSM1800.Checked = ( currentBands & CalvenexPhoneExt.FREQUENCY_BANDS.GSM_1800 ) != 0;
            checkBoxGSM1900.Checked = ( currentBands & CalvenexPhoneExt.FREQUENCY_BANDS.GSM_1900 ) != 0;

            // HC25 has only three WCDMA boxes, mapped to 850, 1900 and 2100; the CDMA boxes are
            // hidden for it and left untouched.
            if ( modemType == CalvenexPhoneExt.MODEMTYPE.HC25 )
            {
                checkBoxWCDMA1.Checked = ( currentBands & CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_850) != 0;
                checkBoxWCDMA2.Checked = ( currentBands & CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_1900 ) != 0;
                checkBoxWCDMA3.Checked = ( currentBands & CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_2100 ) != 0;
            }
            else
            {
                // The other modems use all five WCDMA boxes in order 800, 850, 900, 1900, 2100,
                // matching the labels set in FormBands_Load.
                checkBoxWCDMA1.Checked  = ( currentBands & CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_800 ) != 0;
                checkBoxWCDMA2.Checked  = ( currentBands & CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_850 ) != 0;
                checkBoxWCDMA3.Checked  = ( currentBands & CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_900 ) != 0;
                checkBoxWCDMA4.Checked  = ( currentBands & CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_1900 ) != 0;
                checkBoxWCDMA5.Checked  = ( currentBands & CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_2100 ) != 0;
                checkBoxCDMA800.Checked = ( currentBands & CalvenexPhoneExt.FREQUENCY_BANDS.CDMA_800 ) != 0;
                checkBoxCDMA1900.Checked = ( currentBands & CalvenexPhoneExt.FREQUENCY_BANDS.CDMA_1900 ) != 0;

            }
            Cursor.Current = Cursors.Default; 
        }

        private void FormBands_Load(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor; 
            if ( calvenex == null )
            {
                calvenex = new CalvenexPhoneExt();
            }

            // This is to make sure the radio is in a state we can query the GlobalMode
            if ( calvenex.GetPhonePowerState() == CalvenexPhoneExt.PHONE_POWER_STATE.OFF )
            {
                // Waiting for the radio after powering it on comes before GetModemType and
                // GetGlobalMode so those queries see a ready radio.
                calvenex.SetPhonePowerState(CalvenexPhoneExt.PHONE_POWER_STATE.ON);
                calvenex.WaitForRadioReady();
            }

            modemType = calvenex.GetModemType();

            // The HC25 does not support the cfun=5 mode
            if ( modemType == CalvenexPhoneExt.MODEMTYPE.PXS8 ) 
            {
                // Only PXS8 is asked for its global mode; the result may also be CDMA or UNKNOWN,
                // which enable different box sets below.
                globalMode = calvenex.GetGlobalMode();
            }
            else
            {
                // Any modem other than PXS8 is treated as GSM without a query, which disables the
                // CDMA boxes.
                globalMode = CalvenexPhoneExt.GLOBALMODE.GSM;
            }

            // Appends to the designer text, so the label reads as the prefix followed by the mode
            // name.
            labelGlobalMode.Text += globalMode.ToString();

            // In GSM mode the CDMA boxes are greyed out; in CDMA mode all GSM and WCDMA boxes are;
            // for any other mode every box stays enabled.
            if ( globalMode == CalvenexPhoneExt.GLOBALMODE.GSM )
            {
                checkBoxCDMA800.Enabled  = false;
                checkBoxCDMA1900.Enabled = false;
            }
            else if ( globalMode == CalvenexPhoneExt.GLOBALMODE.CDMA )
            {
                checkBoxGSM850.Enabled   = false;
                checkBoxGSM900.Enabled   = false;
                checkBoxGSM1800.Enabled  = false;
                checkBoxGSM1900.Enabled  = false;
                checkBoxWCDMA1.Enabled   = false;
                checkBoxWCDMA2.Enabled   = false;
                checkBoxWCDMA3.Enabled   = false;
                checkBoxWCDMA4.Enabled   = false;
                checkBoxWCDMA5.Enabled   = false;
            }

            // Relabels the boxes to the real frequencies; the designer texts f1 to f5 are only
            // placeholders replaced here for either modem type.
            if ( modemType == CalvenexPhoneExt.MODEMTYPE.HC25 )
            {
                checkBoxWCDMA1.Text = "850";
                checkBoxWCDMA2.Text = "1900";
                checkBoxWCDMA3.Text = "2100";
                checkBoxWCDMA4.Visible = false;
                checkBoxWCDMA5.Visible = false;
                label5.Visible = false;
                checkBoxCDMA800.Visible = false;
                checkBoxCDMA1900.Visible = false;
            }
            else
            {
                checkBoxWCDMA1.Text = "800";
                checkBoxWCDMA2.Text = "850";
                checkBoxWCDMA3.Text = "900";
                checkBoxWCDMA4.Text = "1900";
                checkBoxWCDMA5.Text = "2100";
            }

            // Runs last so the ticks are set after boxes are enabled, hidden and relabelled.
            refreshCheckedItems();
        }

        /// <summary>
        /// Reacts to orientation changes by comparing the primary screen's height and width, not
        /// the form's own size.
        /// </summary>
        private void FormBands_Resize(object sender, EventArgs e)
        {
            Rectangle rectangle = Screen.PrimaryScreen.Bounds;
            
            // Portrait mode
            if ( rectangle.Height > rectangle.Width )
            {
                // Check that the mode actually changed
                if ( previousOrentation != 0 )
                {
                    // Recorded before moving anything so a second portrait resize does nothing.
                    previousOrentation = 0;
                    SuspendLayout(); 

                    // Positions are saved before any move; the restore in the landscape branch
                    // depends on these being pre-move values.
                    checkBoxWCDMA5LeftSave  = checkBoxWCDMA5.Left;
                    checkBoxWCDMA5TopSave   = checkBoxWCDMA5.Top;
                    label5TopSave           = label5.Top;
                    checkBoxCDMATopSave     = checkBoxCDMA800.Top;

                    // Move the "f5" checkbox next to the other checkboxes under "WCDMA"
                    checkBoxWCDMA5.Left     = checkBoxWCDMA1.Left;
                    // The f5 box takes the row where the CDMA label was, under the other WCDMA
                    // boxes at their left edge.
                    checkBoxWCDMA5.Top      = label5.Top;

                    // Move the "CDMA" Text and checkboxes up into their place
                    label5.Top              = checkBoxCDMA800.Top;

                    // Offsets the CDMA boxes by the distance the label moved. With the designer
                    // positions, f5 goes to 268 and the label to 310, so the offset is 42 and both
                    // CDMA boxes move from 310 to 352.
                    checkBoxCDMA800.Top     += label5.Top - checkBoxWCDMA5.Top;
                    checkBoxCDMA1900.Top    = checkBoxCDMA800.Top;

                    ResumeLayout();
                }
            }

            // Landscape mode
            // We only need to do something if the previous state was portrait.
            // We undo the layout modifications done above
            else
            {
                // Restores only after a portrait layout; on the first resize (-1) the designer
                // layout is still in place, so nothing is moved.
                if ( previousOrentation == 0 )
                { 
                    SuspendLayout();

                    checkBoxWCDMA5.Left     = checkBoxWCDMA5LeftSave;
                    checkBoxWCDMA5.Top      = checkBoxWCDMA5TopSave;
                    label5.Top              = label5TopSave;
                    checkBoxCDMA800.Top     = checkBoxCDMATopSave;
                    checkBoxCDMA1900.Top    = checkBoxCDMATopSave;

                    ResumeLayout();
                }
                // Set on every landscape resize so the next portrait resize moves the controls
                // again.
                previousOrentation = 1;
            }
        }

        /// <summary>
        /// Builds a band mask from the ticked boxes, rejects masks with no band for the current
        /// global mode, sends an accepted mask and reports whether the radio kept exactly those
        /// bits.
        /// </summary>
        private void menuItem_Apply_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor; 

            // Each ticked box ORs its bit into this starting value.
            CalvenexPhoneExt.FREQUENCY_BANDS bands = CalvenexPhoneExt.FREQUENCY_BANDS.INVALID;

            // Build the value to be passed to the radio
            if ( checkBoxGSM850.Checked  ) bands |= CalvenexPhoneExt.FREQUENCY_BANDS.GSM_850;
            if ( checkBoxGSM900.Checked  ) bands |= CalvenexPhoneExt.FREQUENCY_BANDS.GSM_900;
            if ( checkBoxGSM1800.Checked ) bands |= CalvenexPhoneExt.FREQUENCY_BANDS.GSM_1800;
            if ( checkBoxGSM1900.Checked ) bands |= CalvenexPhoneExt.FREQUENCY_BANDS.GSM_1900;

            // Same box-to-bit mapping as refreshCheckedItems; both branches must stay in step with
            // the labels set in FormBands_Load.
            if ( modemType == CalvenexPhoneExt.MODEMTYPE.HC25 )
            {
                if ( checkBoxWCDMA1.Checked  ) bands |= CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_850;
                if ( checkBoxWCDMA2.Checked  ) bands |= CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_1900;
                if ( checkBoxWCDMA3.Checked  ) bands |= CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_2100;
            }
            else
            {
                if ( checkBoxWCDMA1.Checked  ) bands |= CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_800;
                if ( checkBoxWCDMA2.Checked  ) bands |= CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_850;
                if ( checkBoxWCDMA3.Checked  ) bands |= CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_900;
                if ( checkBoxWCDMA4.Checked  ) bands |= CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_1900;
                if ( checkBoxWCDMA5.Checked  ) bands |= CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_2100;
                if ( checkBoxCDMA800.Checked ) bands |= CalvenexPhoneExt.FREQUENCY_BANDS.CDMA_800;
                if ( checkBoxCDMA1900.Checked ) bands |= CalvenexPhoneExt.FREQUENCY_BANDS.CDMA_1900;
            }

            // Ensure the bands are valid before passing it to the obtain handler

            bool bandsValid = false;

            // For UNKNOWN both checks run, so the mask needs at least one CDMA bit and at least
            // one GSM or WCDMA bit to be sent.
            if ( globalMode == CalvenexPhoneExt.GLOBALMODE.CDMA ||
                 globalMode == CalvenexPhoneExt.GLOBALMODE.UNKNOWN )
            {
                if ( ( bands & ( CalvenexPhoneExt.FREQUENCY_BANDS.CDMA_800 | 
                                CalvenexPhoneExt.FREQUENCY_BANDS.CDMA_1900 ) ) == 0 )
                {
                    MessageBox.Show("You must have a least one CDMA band selected for this mode");
                    // Set true when a check fails; a true value skips SetFrequencyBands, so
                    // nothing is sent to the radio.
                    bandsValid = true;
                }
            }

            if ( globalMode == CalvenexPhoneExt.GLOBALMODE.GSM ||
                 globalMode == CalvenexPhoneExt.GLOBALMODE.UNKNOWN )
            {
                if ( ( bands & ( CalvenexPhoneExt.FREQUENCY_BANDS.GSM_900 | 
                                 CalvenexPhoneExt.FREQUENCY_BANDS.GSM_1800 | 
                                 CalvenexPhoneExt.FREQUENCY_BANDS.GSM_850 |
                                 CalvenexPhoneExt.FREQUENCY_BANDS.GSM_1900 |
                                 CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_2100 | 
                                 CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_1900 | 
                                 CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_850  | 
                                 CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_900  | 
                                 CalvenexPhoneExt.FREQUENCY_BANDS.WCDMA_800 ) ) == 0 )
                {
                    MessageBox.Show("You must have a least one GSM or WCDMA band selected for this mode");
                    bandsValid = true;
                }
            }

            if ( !bandsValid )
            {
                // Set the new bands and verify the settings
                if ( !calvenex.SetFrequencyBands(bands) )
                {
                    MessageBox.Show("Setting new frequency bands failed.");
                    // Even on failure the boxes are reread so they show the radio's current mask
                    // instead of the rejected selection.
                    refreshCheckedItems();
                }
                else
                {
                    // Rereads before comparing, because the comparison below uses the currentBands
                    // value this call refreshes.
                    refreshCheckedItems();

                    // The HC25 modem can handle incorrect band selection.
                    // However, it works even when the received values are all
                    // invalid. Therefore we verify the radio accepted bands have
                    // the bits we set. If they dont, note it in the error string
                    if ( bands != currentBands ) 
                    {
                        // Any difference between the sent and read-back masks lands here, whether
                        // the radio dropped bits or reported others.
                        MessageBox.Show("Setting new frequency bands failed. Attempt to set invalid band combination.");
                    }
                    else
                    {
                        MessageBox.Show("Setting new frequency bands succeeded.");
                    }
                }
            }
            // The wait cursor is reset on every path, including when validation stops the send.
            Cursor.Current = Cursors.Default; 

        }

        /// <summary>
        /// Opens help at the band configuration bookmark as a modal dialog and disposes it once it
        /// closes.
        /// </summary>
        private void menuItem_Help_Click(object sender, EventArgs e)
        {
            FormHelp popup = new FormHelp();
            popup.Bookmark = "#ConfigBands";
            popup.ShowDialog();
            popup.Dispose();
        }
    }
}
