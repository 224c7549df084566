/*
 * Edits a service plan's name, global mode and connection list, or creates a plan when thePlan is
 * null. The caller sets theProvider and, for an edit, thePlan. Load fills the mode and connection
 * combo boxes. The menu opens FormEditConnection on the same plan object or removes the selected
 * connection straight from the plan's list. The Closing handler validates the name, copies name
 * and mode into the plan, adds a new plan to the provider and re-sorts. dirtydata tracks plan
 * fields and dirtyConnection tracks connection changes; either one makes the result OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.XPath;

namespace CellularDataSetup
{
    /// <summary>
    /// Summary description for FormEditPlan.
    /// </summary>
    /// 
    public class FormEditPlan : System.Windows.Forms.Form
    {
        private const CalvenexPhoneExt.GLOBALMODE GM_Auto = CalvenexPhoneExt.GLOBALMODE.Auto;
        private const CalvenexPhoneExt.GLOBALMODE GM_CDMA = CalvenexPhoneExt.GLOBALMODE.CDMA;
        private const CalvenexPhoneExt.GLOBALMODE GM_GSM = CalvenexPhoneExt.GLOBALMODE.GSM;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxMode;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBoxConnections;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItemAdd;
        private System.Windows.Forms.MenuItem menuItemEdit;
        private System.Windows.Forms.MenuItem menuItemRemove;
        private System.Windows.Forms.MenuItem menuItemHelp;
        private System.Windows.Forms.Label label3;
        /// <summary>
        /// Set by Load when no plan was passed in; Closing then adds the plan to the provider and
        /// checks its name even if unchanged.
        /// </summary>
        private bool newplan;                       // true if the plan is a new one
        /// <summary>
        /// Must be set before closing: it is used for the name uniqueness lookup and receives a new
        /// plan.
        /// </summary>
        public ServiceProvider theProvider;     // The service provider of the plan to be edited
        public ServicePlan thePlan;             // The plan to be edited
        /// <summary>
        /// Set by Closing when the name or mode changes or a new plan is added.
        /// </summary>
        public bool dirtydata;                  // Dirty changeable data - set by called form      
        /// <summary>
        /// Connection edits are applied to thePlan's list as they happen, not on close; this flag
        /// is what reports them when no plan field changed.
        /// </summary>
        public bool dirtyConnection;                  // Dirty changeable data - set by called form      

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
            this.menuItemAdd = new System.Windows.Forms.MenuItem();
            this.menuItemEdit = new System.Windows.Forms.MenuItem();
            this.menuItemRemove = new System.Windows.Forms.MenuItem();
            this.menuItemHelp = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxMode = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxConnections = new System.Windows.Forms.ComboBox();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItemHelp);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.menuItemAdd);
            this.menuItem1.MenuItems.Add(this.menuItemEdit);
            this.menuItem1.MenuItems.Add(this.menuItemRemove);
            this.menuItem1.Text = "Connection";
            // 
            // menuItemAdd
            // 
            this.menuItemAdd.Text = "New";
            this.menuItemAdd.Click += new System.EventHandler(this.menuItemAdd_Click);
            // 
            // menuItemEdit
            // 
            this.menuItemEdit.Text = "Edit";
            this.menuItemEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
            // 
            // menuItemRemove
            // 
            this.menuItemRemove.Text = "Remove";
            this.menuItemRemove.Click += new System.EventHandler(this.menuItemRemove_Click);
            // 
            // menuItemHelp
            // 
            this.menuItemHelp.Text = "Help";
            this.menuItemHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(22, 118);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(200, 40);
            this.label1.Text = "Mode";
            // 
            // comboBoxMode
            // 
            this.comboBoxMode.Location = new System.Drawing.Point(22, 161);
            this.comboBoxMode.Name = "comboBoxMode";
            this.comboBoxMode.Size = new System.Drawing.Size(342, 41);
            this.comboBoxMode.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(22, 220);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(342, 40);
            this.label2.Text = "Network Connections";
            // 
            // comboBoxConnections
            // 
            this.comboBoxConnections.Location = new System.Drawing.Point(22, 263);
            this.comboBoxConnections.Name = "comboBoxConnections";
            this.comboBoxConnections.Size = new System.Drawing.Size(342, 41);
            this.comboBoxConnections.TabIndex = 3;
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(22, 59);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(342, 41);
            this.textBoxName.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(22, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(200, 40);
            this.label3.Text = "Plan Name";
            // 
            // FormEditPlan
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(640, 376);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.comboBoxConnections);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxMode);
            this.Controls.Add(this.label1);
            this.Location = new System.Drawing.Point(0, 52);
            this.Menu = this.mainMenu1;
            this.Name = "FormEditPlan";
            this.Text = "Edit Plan";
            this.Load += new System.EventHandler(this.FormEditPlan_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormEditPlan_Closing);
            this.ResumeLayout(false);
        }
        #endregion

        public FormEditPlan()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the combo from the plan's list in list order and selects the first entry. The
        /// combo shows each item's ToString. Edit and Remove are enabled only when at least one
        /// connection exists.
        /// </summary>
        private void LoadConnections()
        {
            this.comboBoxConnections.Items.Clear();
            if (this.thePlan.connections != null)
            {
                foreach (ConnectionSetup cs in thePlan.connections)
                {
                    this.comboBoxConnections.Items.Add(cs);
                }
                if (comboBoxConnections.Items.Count > 0)
                    this.comboBoxConnections.SelectedIndex = 0;
            }
            this.menuItemEdit.Enabled = this.menuItemRemove.Enabled = (this.comboBoxConnections.Items.Count != 0);
        }

        private void FormEditPlan_Load(object sender, System.EventArgs e)
        {            
            // The items are the enum values themselves, so Closing can cast SelectedItem straight
            // back to GLOBALMODE.
            this.comboBoxMode.Items.Add(CalvenexPhoneExt.GLOBALMODE.Auto);
            this.comboBoxMode.Items.Add(CalvenexPhoneExt.GLOBALMODE.CDMA);
            this.comboBoxMode.Items.Add(CalvenexPhoneExt.GLOBALMODE.GSM);

            // A new plan exists only in this form until Closing adds it to the provider.
            if (this.thePlan == null)
            {
                this.thePlan = new ServicePlan();
                this.newplan = true;
            }

            this.textBoxName.Text = this.thePlan.Name;
            // Any mode other than Auto or CDMA is shown as GSM.
            if (this.thePlan.GlobalMode == CalvenexPhoneExt.GLOBALMODE.Auto)
            {
                this.comboBoxMode.SelectedItem = CalvenexPhoneExt.GLOBALMODE.Auto;
            }
            else if (this.thePlan.GlobalMode == CalvenexPhoneExt.GLOBALMODE.CDMA)
            {
                this.comboBoxMode.SelectedItem = CalvenexPhoneExt.GLOBALMODE.CDMA;
            }
            else
            {
                this.comboBoxMode.SelectedItem = CalvenexPhoneExt.GLOBALMODE.GSM;
            }

            this.LoadConnections();
        }

        /// <summary>
        /// The connection dialog adds the new connection to thePlan itself. On OK, its
        /// theConnection points at that object, which is selected after the reload.
        /// </summary>
        private void menuItemAdd_Click(object sender, System.EventArgs e)
        {
            FormEditConnection formEditConnection = new FormEditConnection();

            formEditConnection.thePlan = this.thePlan;
            DialogResult dr = formEditConnection.ShowDialog();
            if (dr == DialogResult.OK)
            {
                this.LoadConnections();
                this.comboBoxConnections.SelectedItem = formEditConnection.theConnection;
                this.dirtyConnection = true;
            }
            formEditConnection.Dispose();

        }

        private void menuItemEdit_Click(object sender, System.EventArgs e)
        {
            if (this.thePlan.connections != null && this.thePlan.connections.Count > 0)
            {
                // The dialog edits cs in place within thePlan's list, so nothing needs copying
                // back here.
                FormEditConnection formEditConnection = new FormEditConnection();
                ConnectionSetup cs = this.comboBoxConnections.SelectedItem as ConnectionSetup;

                formEditConnection.thePlan = this.thePlan;
                formEditConnection.theConnection = cs;
                DialogResult dr = formEditConnection.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    this.dirtyConnection = true;

                    // Reload to keep connections sorted.
                    this.LoadConnections();
                    // Need to reselect 'this' connection.
                    this.comboBoxConnections.SelectedItem = cs;
                }
                formEditConnection.Dispose();
            }
        }

        /// <summary>
        /// Removes the selected connection from the plan's list and from the combo, then keeps the
        /// same index selected. Example: with 3 items, removing index 2 leaves 2, so index 1 is
        /// selected. Removing the only item selects -1, which clears the selection, and Edit and
        /// Remove are disabled.
        /// </summary>
        private void menuItemRemove_Click(object sender, System.EventArgs e)
        {
            if (this.thePlan.connections != null && this.thePlan.connections.Count > 0)
            {
                if (DialogResult.Yes == MessageBox.Show(
                    "Are you sure you want to remove connection \"" + this.comboBoxConnections.Text + "\"?",
                    "Remove Connection", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                {
                    this.thePlan.connections.Remove((ConnectionSetup)this.comboBoxConnections.SelectedItem);
                    int selectedIndex = this.comboBoxConnections.SelectedIndex;
                    this.comboBoxConnections.Items.Remove(this.comboBoxConnections.SelectedItem);
                    if (selectedIndex < this.comboBoxConnections.Items.Count)
                        this.comboBoxConnections.SelectedIndex = selectedIndex;
                    else
                        this.comboBoxConnections.SelectedIndex = this.comboBoxConnections.Items.Count - 1;
                    this.dirtyConnection = true;

                    this.menuItemEdit.Enabled = this.menuItemRemove.Enabled = (this.comboBoxConnections.Items.Count != 0);
                }
            }
        }

        /// <summary>
        /// Shows help at this form's bookmark as a modal dialog and disposes it afterwards.
        /// </summary>
        private void menuItemHelp_Click(object sender, System.EventArgs e)
        {
            FormHelp formHelp = new FormHelp();
            formHelp.Bookmark = "#EditPlan";
            formHelp.ShowDialog();
            formHelp.Dispose();
        }

        /// <summary>
        /// Steps in order: name must be non-empty, name must be unique in the provider, mode is
        /// copied, a new plan is added, the list is sorted, then the result is set. Retry on any
        /// error keeps the form open.
        /// </summary>
        private void FormEditPlan_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.textBoxName.Text.Length == 0)
            {
                if (DialogResult.Retry == MessageBox.Show("Plan name may not be empty!", "Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1))
                {
                    e.Cancel = true;
                    return;
                }
                else
                {
                    // For an existing plan whose connections changed, this branch leaves
                    // DialogResult as it is.
                    if (!this.dirtyConnection || this.newplan) // the dirtyConnection causes this to get called again, needed to keep
                        base.DialogResult = DialogResult.Cancel; // the connections from being added twice.
                    return;
                }
            }
            else
            {
                // The uniqueness lookup runs only for a new, unnamed or renamed plan, so an
                // unchanged name does not find the plan itself.
                if (thePlan.Name == null || thePlan.Name != this.textBoxName.Text || this.newplan)
                {
                    if (AppData.FindServicePlan(theProvider, this.textBoxName.Text) != null)
                    {
                        if (DialogResult.Retry == MessageBox.Show("Plan names must be unique within a service provider!", "Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1))
                        {
                            e.Cancel = true;
                            return;
                        }
                        else
                        {
                            if (!this.dirtyConnection || this.newplan) // the dirtyConnection causes this to get called again, needed to keep
                                base.DialogResult = DialogResult.Cancel; // the connections from being added twice.
                            return;
                        }
                    }
                    else
                    {
                        this.thePlan.Name = this.textBoxName.Text;
                        this.dirtydata = true;
                    }
                }
            }

            // Load always selects one of the three enum items, so the cast has a value to unbox.
            CalvenexPhoneExt.GLOBALMODE gm = (CalvenexPhoneExt.GLOBALMODE)this.comboBoxMode.SelectedItem;
            if (thePlan.GlobalMode != gm)
            {
                thePlan.GlobalMode = gm;
                this.dirtydata = true;
            }

            if (this.newplan)
            {
                // The provider may not have a plan list yet; it is created on first use.
                if (theProvider.Plans == null)
                {
                    theProvider.Plans = new List<ServicePlan>();
                }
                theProvider.Plans.Add(thePlan);
                this.dirtydata = true;
            }

            // A new plan always sets dirtydata, so it is always sorted into place with
            // ServicePlanNameComparer.
            if (this.dirtydata)
            {
                theProvider.Plans.Sort(new ServicePlanNameComparer());
            }

            // OK when either the plan or its connections changed, otherwise Cancel.
            base.DialogResult = (this.dirtydata || this.dirtyConnection) ? DialogResult.OK : DialogResult.Cancel;
        }

    }
}
