/*
 * Edits one cellular data connection of a service plan, or builds a new one when no connection is
 * passed in. The caller sets thePlan and, for an edit, theConnection before showing the form. Load
 * copies the connection into the controls. The two radio buttons switch one shared box between a
 * remembered APN and a remembered phone number. The Closing handler validates the input, writes
 * changes into the connection (adding a new one to the plan's list and re-sorting it) and sets
 * DialogResult from dirtydata.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.XPath;

namespace CellularDataSetup
{
	/// <summary>
    /// Summary description for FormEditConnection.
	/// </summary>
    /// 
	public class FormEditConnection : System.Windows.Forms.Form
	{
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelAPNPhone;
        private System.Windows.Forms.TextBox textBoxAPN_Phone;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxUser;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxDomain;
        private System.Windows.Forms.CheckBox checkBoxDefault;
        private System.Windows.Forms.RadioButton radioButtonGPRS;
        private System.Windows.Forms.RadioButton radioButtonPPP;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItemHelp;
        /// <summary>
        /// Must be set before the form closes: ValidateName looks names up in this plan, and
        /// Closing adds to and sorts its connections list.
        /// </summary>
        public ServicePlan thePlan;             // Top-level args
        /// <summary>
        /// Null means Closing creates a new connection. Otherwise this object is edited in place.
        /// After a successful close it refers to the connection that was saved.
        /// </summary>
        public ConnectionSetup theConnection;
                                                // Local data
        public bool dirtydata;                  // Dirty changeable data - set by this form
        /// <summary>
        /// Holds the APN while the box shows a phone number (and vice versa below), so switching
        /// type and back restores what was typed; both stay null until Load or a switch fills them.
        /// </summary>
        private string tempAPN;
        private string tempPhone;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemHelp = new System.Windows.Forms.MenuItem();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelAPNPhone = new System.Windows.Forms.Label();
            this.textBoxAPN_Phone = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxDomain = new System.Windows.Forms.TextBox();
            this.checkBoxDefault = new System.Windows.Forms.CheckBox();
            this.radioButtonGPRS = new System.Windows.Forms.RadioButton();
            this.radioButtonPPP = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItemHelp);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = " ";
            // 
            // menuItemHelp
            // 
            this.menuItemHelp.Text = "Help";
            this.menuItemHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(3, 3);
            this.textBoxName.MaxLength = 20;
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(368, 41);
            this.textBoxName.TabIndex = 0;
            // 
            // labelAPNPhone
            // 
            this.labelAPNPhone.Location = new System.Drawing.Point(3, 109);
            this.labelAPNPhone.Name = "labelAPNPhone";
            this.labelAPNPhone.Size = new System.Drawing.Size(118, 40);
            this.labelAPNPhone.Text = "<na>";
            // 
            // textBoxAPN_Phone
            // 
            this.textBoxAPN_Phone.Location = new System.Drawing.Point(127, 108);
            this.textBoxAPN_Phone.Name = "textBoxAPN_Phone";
            this.textBoxAPN_Phone.Size = new System.Drawing.Size(244, 41);
            this.textBoxAPN_Phone.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 164);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(118, 40);
            this.label1.Text = "User";
            // 
            // textBoxUser
            // 
            this.textBoxUser.Location = new System.Drawing.Point(127, 163);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(244, 41);
            this.textBoxUser.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 222);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(118, 40);
            this.label2.Text = "Password";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(127, 221);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.Size = new System.Drawing.Size(244, 41);
            this.textBoxPassword.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 277);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(118, 40);
            this.label3.Text = "Domain";
            // 
            // textBoxDomain
            // 
            this.textBoxDomain.Location = new System.Drawing.Point(127, 276);
            this.textBoxDomain.Name = "textBoxDomain";
            this.textBoxDomain.Size = new System.Drawing.Size(244, 41);
            this.textBoxDomain.TabIndex = 6;
            // 
            // checkBoxDefault
            // 
            this.checkBoxDefault.Location = new System.Drawing.Point(3, 325);
            this.checkBoxDefault.Name = "checkBoxDefault";
            this.checkBoxDefault.Size = new System.Drawing.Size(368, 40);
            this.checkBoxDefault.TabIndex = 7;
            this.checkBoxDefault.Text = "Default connection for plan.";
            // 
            // radioButtonGPRS
            // 
            this.radioButtonGPRS.Location = new System.Drawing.Point(6, 54);
            this.radioButtonGPRS.Name = "radioButtonGPRS";
            this.radioButtonGPRS.Size = new System.Drawing.Size(132, 40);
            this.radioButtonGPRS.TabIndex = 1;
            this.radioButtonGPRS.Text = "GPRS";
            this.radioButtonGPRS.CheckedChanged += new System.EventHandler(this.radioButtonGPRS_CheckedChanged);
            // 
            // radioButtonPPP
            // 
            this.radioButtonPPP.Location = new System.Drawing.Point(171, 54);
            this.radioButtonPPP.Name = "radioButtonPPP";
            this.radioButtonPPP.Size = new System.Drawing.Size(200, 40);
            this.radioButtonPPP.TabIndex = 2;
            this.radioButtonPPP.Text = "PPP";
            this.radioButtonPPP.CheckedChanged += new System.EventHandler(this.radioButtonGPRS_CheckedChanged);
            // 
            // FormEditConnection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(640, 376);
            this.Controls.Add(this.radioButtonPPP);
            this.Controls.Add(this.radioButtonGPRS);
            this.Controls.Add(this.checkBoxDefault);
            this.Controls.Add(this.textBoxDomain);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxUser);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxAPN_Phone);
            this.Controls.Add(this.labelAPNPhone);
            this.Controls.Add(this.textBoxName);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormEditConnection";
            this.Text = "Edit Connection";
            this.Load += new System.EventHandler(this.FormEditConnection_Load);
            this.Closed += new System.EventHandler(this.FormEditConnection_Closed);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormEditConnection_Closing);
            this.ResumeLayout(false);
        }
        #endregion

        public FormEditConnection()
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
        }

        /// <summary>
        /// Only the field that matches the connection's type is loaded, so the other type starts
        /// empty if the user switches.
        /// </summary>
        private void FormEditConnection_Load(object sender, System.EventArgs e)
        {
            if (this.theConnection != null)
            {
                this.textBoxName.Text = this.theConnection.Name;
                if (this.theConnection.Type == ConnectionSetup.ConnectionType.GPRS)
                {
                    // Setting Checked runs radioButtonGPRS_CheckedChanged, which sets the label
                    // and fills the box from tempAPN while tempAPN is still unset; the box must
                    // therefore be filled again on the next two lines.
                    this.radioButtonGPRS.Checked = true;
                    tempAPN = theConnection.APN;
                    this.textBoxAPN_Phone.Text = this.tempAPN;
                }
                else
                {
                    // Same order as the GPRS branch: the handler runs first with tempPhone still
                    // null, then the box is filled.
                    this.radioButtonPPP.Checked = true;
                    tempPhone = theConnection.Phone;
                    this.textBoxAPN_Phone.Text = this.tempPhone;
                }
                this.textBoxUser.Text = this.theConnection.User;
                this.textBoxPassword.Text = this.theConnection.Password;
                this.textBoxDomain.Text = this.theConnection.Domain;
                this.checkBoxDefault.Checked = this.theConnection.Typical;
            }
            else
            {
                // A new connection starts as GPRS; the handler sets the label to "APN" and shows
                // the empty tempAPN.
                this.radioButtonGPRS.Checked = true;
            }
        }


        /// <summary>
        /// Wired to both radio buttons, so one switch can run it twice. Example: the box shows APN
        /// "internet" and the user picks PPP. The label is "APN", so tempAPN becomes "internet",
        /// the label becomes "Phone" and tempPhone is shown; a second call sees "Phone" and only
        /// shows tempPhone again.
        /// </summary>
        private void radioButtonGPRS_CheckedChanged(object sender, System.EventArgs e)
        {
            // Show the remembered value for the selected connection type. The label tells what
            // the shared box shows now, so the typed value is kept once, before it is replaced.
            if (this.radioButtonGPRS.Checked)
            {
                if (this.labelAPNPhone.Text == "Phone") this.tempPhone = this.textBoxAPN_Phone.Text;
                this.labelAPNPhone.Text = "APN";
                this.textBoxAPN_Phone.Text = this.tempAPN;
            }
            else
            {
                if (this.labelAPNPhone.Text == "APN") this.tempAPN = this.textBoxAPN_Phone.Text;
                this.labelAPNPhone.Text = "Phone";
                this.textBoxAPN_Phone.Text = this.tempPhone;
            }
        }

        private void FormEditConnection_Closed(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Checks run in order: name, then a non-empty APN or phone. The message boxes offer only
        /// Retry and Cancel, so drName ends as OK, Retry or Cancel.
        /// </summary>
        private void FormEditConnection_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DialogResult drName = DialogResult.OK;

            drName = this.ValidateName();
            if (drName == DialogResult.OK && this.textBoxAPN_Phone.Text.Length == 0)
                drName = MessageBox.Show(
                    (this.radioButtonGPRS.Checked) ? 
                        "A GPRS connection requires an APN." : "A PPP connection requires a phone number.",
                    "Error!", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

            if (drName == DialogResult.Retry)
            {
                // Cancelling the close keeps the form open so the user can correct the input.
                e.Cancel = true;
                return;
            }
            else if (drName == DialogResult.Cancel)
            {
                // Closes with Cancel before anything is written, so theConnection and the plan are
                // left as they were.
                this.DialogResult = drName;
                return;
            }

            // New connection: every field is copied. Empty user, password and domain are stored as
            // null, not as empty strings.
            if (this.theConnection == null)
            {
                this.theConnection = new ConnectionSetup();

                this.theConnection.Name = this.textBoxName.Text;
                this.theConnection.Type = (this.radioButtonGPRS.Checked) ?
                    ConnectionSetup.ConnectionType.GPRS : ConnectionSetup.ConnectionType.PPP;
                if (this.theConnection.Type == ConnectionSetup.ConnectionType.GPRS)
                    this.theConnection.APN = this.textBoxAPN_Phone.Text;
                else
                    this.theConnection.Phone = this.textBoxAPN_Phone.Text;
                this.theConnection.User = (this.textBoxUser.Text.Length > 0) ? this.textBoxUser.Text : null;
                this.theConnection.Password = (this.textBoxPassword.Text.Length > 0) ? this.textBoxPassword.Text : null;
                this.theConnection.Domain = (this.textBoxDomain.Text.Length > 0) ? this.textBoxDomain.Text : null;
                this.theConnection.Typical = this.checkBoxDefault.Checked;

                // The plan may not have a list yet; it is created on first use.
                if (this.thePlan.connections == null)
                {
                    this.thePlan.connections = new List<ConnectionSetup>();
                }
                this.thePlan.connections.Add(this.theConnection);
                // Adding always counts as a change, so a new connection always ends with OK.
                this.dirtydata = true;

                // Re-sorted with ConnectionSetupNameComparer after every add; FormEditPlan lists
                // connections in list order.
                this.thePlan.connections.Sort(new ConnectionSetupNameComparer());
            }
            else
            {
                // Existing connection: each field is compared and written only when it differs.
                // Closing without edits therefore leaves dirtydata false and yields Cancel.
                if (this.theConnection.Name != this.textBoxName.Text)
                {
                    this.theConnection.Name = this.textBoxName.Text;
                    this.dirtydata = true;
                    // A rename can move the connection under the comparer, so the list is
                    // re-sorted only here.
                    this.thePlan.connections.Sort(new ConnectionSetupNameComparer());
                }
                ConnectionSetup.ConnectionType ct =
                    (this.radioButtonGPRS.Checked) ?
                    ConnectionSetup.ConnectionType.GPRS : ConnectionSetup.ConnectionType.PPP;
                if (this.theConnection.Type != ct)
                {
                    this.theConnection.Type = ct;
                    this.dirtydata = true;
                }

                // The field of the other type is always cleared. Example: a PPP connection with a
                // phone number switched to GPRS with APN "net" gets APN "net" and Phone null. The
                // second condition also clears a leftover phone number when the APN text is
                // unchanged.
                if (this.theConnection.Type == ConnectionSetup.ConnectionType.GPRS)
                {
                    if (this.theConnection.APN != this.textBoxAPN_Phone.Text ||
                        this.theConnection.Phone != null)
                    {
                        this.theConnection.APN = this.textBoxAPN_Phone.Text;
                        this.theConnection.Phone = null;
                        this.dirtydata = true;
                    }
                }
                else
                {
                    if (this.theConnection.Phone != this.textBoxAPN_Phone.Text ||
                        this.theConnection.APN != null)
                    {
                        this.theConnection.APN = null;
                        this.theConnection.Phone = this.textBoxAPN_Phone.Text;
                        this.dirtydata = true;
                    }
                }

                // Empty text maps to null before the comparison, so an empty box matches a stored
                // null and does not mark the data dirty.
                string tempuser = (this.textBoxUser.Text.Length > 0) ? this.textBoxUser.Text : null;
                if (this.theConnection.User != tempuser)
                {
                    this.theConnection.User = tempuser;
                    this.dirtydata = true;
                }
                
                string tempPassword = (this.textBoxPassword.Text.Length > 0) ? this.textBoxPassword.Text : null;
                if (this.theConnection.Password != tempPassword)
                {
                    this.theConnection.Password = tempPassword;
                    this.dirtydata = true;
                }

                string tempDomain = (this.textBoxDomain.Text.Length > 0) ? this.textBoxDomain.Text : null;
                if (this.theConnection.Domain != tempDomain)
                {
                    this.theConnection.Domain = tempDomain;
                    this.dirtydata = true;
                }

                if (this.theConnection.Typical != this.checkBoxDefault.Checked)
                {
                    this.theConnection.Typical = this.checkBoxDefault.Checked;
                    this.dirtydata = true;
                }
            }

            // On a new connection dirtydata is always true here; on an edit it is true only if
            // some field changed.
            this.DialogResult = (this.dirtydata) ? DialogResult.OK : DialogResult.Cancel;
        }

        /// <summary>
        /// Returns OK when the name passes, otherwise the Retry or Cancel button the user pressed.
        /// Checks stop at the first failure: blank, forbidden characters, then a duplicate in the
        /// plan. The duplicate lookup is skipped when an existing connection keeps its name, so it
        /// cannot match itself.
        /// </summary>
        private DialogResult ValidateName()
        {
            DialogResult dr = DialogResult.OK;

            // sanity checks - no name in database yet
            if (this.textBoxName.Text.Length == 0)
                dr = MessageBox.Show("The connection name cannot be blank!", "Error",
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            else if (this.textBoxName.Text.IndexOfAny(new char[] { '\\', '/', '*', '?', '"', '<', '>', '|' }) != -1)
                dr = MessageBox.Show("The connection name cannot include any of the following characters:\n \\ / * ? \" < > |", "Error",
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
            else
            {
                // a new or renamed connection must not clash with another one in the plan
                if (this.theConnection == null || theConnection.Name != this.textBoxName.Text)
                {
                    if (AppData.FindConnectionSetupByPlanAndName(thePlan, this.textBoxName.Text) != null)
                        dr = MessageBox.Show("Another connection with the same name exists. Connection name must be unique in" +
                            " a plan.", "Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning,
                            MessageBoxDefaultButton.Button1);
                }
            }
            return dr;
        }

        /// <summary>
        /// Shows help at this form's bookmark as a modal dialog and disposes it after it closes.
        /// </summary>
        private void menuItemHelp_Click(object sender, System.EventArgs e)
        {
            FormHelp formHelp = new FormHelp();
            formHelp.Bookmark = "#EditConnection";
            formHelp.ShowDialog();
            formHelp.Dispose();
        }
    }
}
