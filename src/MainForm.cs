/*
 * Shows two trees for cellular data connections: the top one lists provider, plan and connection
 * entries from AppData.theServiceProvidersFile, and the bottom one lists the connections named in
 * AppData.CurrentConfig. By default the top tree is filtered to the current provider and plan, and
 * two menu toggles can widen it. Adding, removing, choosing a default and switching to auto pick
 * all go through GprsCsp and then rebuild the bottom tree. Each rebuild first runs
 * ValidateConnectionList, which compares the saved config with the GprsCsp.CMConnections entries
 * and asks the user through FormConfigMismatch when they disagree. The first soft-key menu is
 * swapped between an Add item and an Action submenu depending on which tree has focus. Resizing
 * lays the labels and splitter out again for a tall or a wide screen.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using ConfigurationManager = Microsoft.WindowsMobile.Configuration.ConfigurationManager;
using Microsoft.WindowsMobile.Configuration;
using CellularDataSetup.Properties;

namespace CellularDataSetup
{
    public class MainForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem miAction;
        private System.Windows.Forms.TreeView treeAvail;
        private System.Windows.Forms.TreeView treeExist;
        private System.Windows.Forms.ContextMenu existContextMenu;
        private System.Windows.Forms.MenuItem miExistRemove;
        private System.Windows.Forms.ContextMenu availContextMenu;
        private System.Windows.Forms.MenuItem miAvailAdd;
        private System.Windows.Forms.Label labelAvailable;
        private System.Windows.Forms.Label labelConfigured;
        private System.Windows.Forms.MenuItem miMenu;
        private System.Windows.Forms.Timer splashTimer;
        private System.Windows.Forms.MenuItem miExistRefresh;
        private System.Windows.Forms.MenuItem miExistDefault;
        private System.ComponentModel.IContainer components;

        public AppConfig theAppConfig = null;
        private MenuItem miActionExist;
        private MenuItem miActionAvail;
        private Panel panelTopHalf;
        private Splitter splitter1;
        private Panel panelBottomHalf;
        private MenuItem miOpenConnApplet;
        private MenuItem miRefresh;
        private MenuItem menuItem1;
        private MenuItem miShowAllProviders;
        private MenuItem miShowAllPlans;
        private MenuItem miExistContextAutoPick;
        private MenuItem miExistContextSelected;
        private MenuItem menuItemHelp;

        public MainForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// When true, PopulateAvailTree drops each provider whose first plan's global mode is not
        /// GSM.
        /// </summary>
        public bool HideCDMAProv = false;

        /// <summary>
        /// Filters for the top tree. Both start on, and the Show All menu check marks hold their
        /// inverse. ShowOnlyCurrentPlan is forced off while ShowOnlyCurrentProvider is off.
        /// </summary>
        bool ShowOnlyCurrentProvider = true;
        bool ShowOnlyCurrentPlan = true;
        
        /// <summary>
        /// Builds both trees before creating the runtime menus, then installs the Add menu, because
        /// treeAvail is given the focus at the end.
        /// </summary>
        private void Form1_Load(object sender, System.EventArgs e)
        {
            // The menu items read as "show all", so each check mark is the inverse of its filter
            // flag.
            miShowAllProviders.Checked = !ShowOnlyCurrentProvider;
            miShowAllPlans.Checked = !ShowOnlyCurrentPlan;

            // If PopulateAvailTree reports failure, the form closes at once and none of the menu
            // setup below runs.
            if (!PopulateAvailTree())
            {
                Cursor.Current = Cursors.Default;
                Close();
                return;
            }
            // RefreshExistTree runs ValidateConnectionList, so mismatch dialogs can appear during
            // Load, before the form is shown.
            RefreshExistTree();

            this.Text = "Network Connections";
            this.splashTimer.Interval = 10;
            this.splashTimer.Enabled = true;

            // miActionExist is an Action item with an Active Connection submenu and a Remove
            // entry. The submenu's Auto pick and Selected entries reuse the handlers that the
            // bottom tree's context menu uses.
            miActionExist = new MenuItem();
            miActionExist.Text = "Action";
            miActionExist.MenuItems.Add(new MenuItem());
            miActionExist.MenuItems[0].Text = "Active Connection";
            miActionExist.MenuItems[0].MenuItems.Add(new MenuItem());
            miActionExist.MenuItems[0].MenuItems.Add(new MenuItem());
            miActionExist.MenuItems[0].MenuItems[0].Text = "Auto pick";
            miActionExist.MenuItems[0].MenuItems[0].Click += new System.EventHandler(this.miAuto_Click);
            miActionExist.MenuItems[0].MenuItems[1].Text = "Selected";
            miActionExist.MenuItems[0].MenuItems[1].Click += new System.EventHandler(this.btnDefault_Click);
            miActionExist.MenuItems.Add(new MenuItem());
            miActionExist.MenuItems[1].Text = "Remove";
            miActionExist.MenuItems[1].Click += new System.EventHandler(this.btnRemove_Click);
            // miActionAvail is a single Add item with no submenu; UpdateMenu0 enables it only for
            // connection nodes.
            miActionAvail = new MenuItem();
            miActionAvail.Text = "Add";
            miActionAvail.Click += new System.EventHandler(this.btnAddCarrier_Click);

            // This call must come after miActionAvail and miActionExist are created, since
            // UpdateMenu0 puts them into mainMenu. At this point mainMenu still holds the
            // designer's miAction, so the swap to Add happens here.
            UpdateMenu0(true);
            treeAvail.Focus();
            Cursor.Current = Cursors.Default;
        }

        private void splashTimer_Tick(object sender, System.EventArgs e)
        {
            this.splashTimer.Enabled = false;
        }

        private TreeNode AddCarrierNode(TreeNodeCollection parentNodeList, Carrier carrier)
        {
            TreeNode node = new TreeNode(carrier.plan);
            node.Tag = carrier;
            parentNodeList.Add(node);

            TreeNode childNode;
            if (carrier.csp == "CM_PPPEntries")
            {
                childNode = new TreeNode("Phone #: " + carrier.phone);
            }
            else
            {
                childNode = new TreeNode("APN: " + carrier.apn);
            }
            childNode.Tag = carrier;
            childNode.ForeColor = Color.DimGray;
            node.Nodes.Add(childNode);

            string userName = (carrier.user.Length > 0) ? carrier.user : "<none>";
            childNode = new TreeNode("user: " + userName);
            childNode.Tag = carrier;
            childNode.ForeColor = Color.DimGray;
            node.Nodes.Add(childNode);

            string pwd = (carrier.password.Length > 0) ? carrier.password : "<none>";
            childNode = new TreeNode("pwd: " + pwd);
            childNode.Tag = carrier;
            childNode.ForeColor = Color.DimGray;
            node.Nodes.Add(childNode);

            if (carrier.domain != null && carrier.domain.Length > 0)
            {
                childNode = new TreeNode("domain: " + carrier.domain);
                childNode.Tag = carrier;
                childNode.ForeColor = Color.DimGray;
                node.Nodes.Add(childNode);
            }
            return node;
        }

        private TreeNode AddConnectionNode(TreeNodeCollection parentNodeList, ConnectionSetup connection)
        {
            TreeNode node = new TreeNode(connection.Name);
            node.Tag = connection;
            parentNodeList.Add(node);

            TreeNode childNode;
            if (connection.Type == ConnectionSetup.ConnectionType.PPP)
            {
                childNode = new TreeNode("Phone #: " + connection.Phone);
            }
            else
            {
                childNode = new TreeNode("APN: " + connection.APN);
            }
            childNode.Tag = connection;
            childNode.ForeColor = Color.DimGray;
            node.Nodes.Add(childNode);

            string userName = (connection.User != null && connection.User.Length > 0) ? connection.User : "<none>";
            childNode = new TreeNode("user: " + userName);
            childNode.Tag = connection;
            childNode.ForeColor = Color.DimGray;
            node.Nodes.Add(childNode);

            string pwd = (connection.Password != null && connection.Password.Length > 0) ? connection.Password : "<none>";
            childNode = new TreeNode("pwd: " + pwd);
            childNode.Tag = connection;
            childNode.ForeColor = Color.DimGray;
            node.Nodes.Add(childNode);

            if (connection.Domain != null && connection.Domain.Length > 0)
            {
                childNode = new TreeNode("domain: " + connection.Domain);
                childNode.Tag = connection;
                childNode.ForeColor = Color.DimGray;
                node.Nodes.Add(childNode);
            }
            return node;
        }

        /// <summary>
        /// Fills in details under a node that the caller has already created and tagged. Unlike
        /// AddConnectionNode, it always shows the type and shows phone and APN each only when
        /// non-empty. It also leaves the detail nodes untagged, so selecting a detail line in the
        /// top tree disables Add.
        /// </summary>
        private void AddConnection(TreeNode connNode, ConnectionSetup connection)
        {
            TreeNode newNode = new TreeNode("Type: " + connection.Type);
            newNode.ForeColor = Color.DimGray;
            connNode.Nodes.Add(newNode);

            if (connection.Phone != null && connection.Phone.Length > 0)
            {
                newNode = new TreeNode("Phone #: " + connection.Phone);
                newNode.ForeColor = Color.DimGray;
                connNode.Nodes.Add(newNode);
            }

            if (connection.APN != null && connection.APN.Length > 0)
            {
                newNode = new TreeNode("APN: " + connection.APN);
                newNode.ForeColor = Color.DimGray;
                connNode.Nodes.Add(newNode);
            }

            string userName = (connection.User != null && connection.User.Length > 0) ? connection.User : "<none>";
            newNode = new TreeNode("user: " + userName);
            newNode.ForeColor = Color.DimGray;
            connNode.Nodes.Add(newNode);

            string pwd = (connection.Password != null && connection.Password.Length > 0) ? connection.Password : "<none>";
            newNode = new TreeNode("pwd: " + pwd);
            newNode.ForeColor = Color.DimGray;
            connNode.Nodes.Add(newNode);

            if (connection.Domain != null && connection.Domain.Length > 0)
            {
                newNode = new TreeNode("domain: " + connection.Domain);
                newNode.ForeColor = Color.DimGray;
                connNode.Nodes.Add(newNode);
            }
        }

        /// <summary>
        /// Rebuilds the whole top tree as provider, plan, connection and detail levels, which drops
        /// any selection. Only connection nodes get a Tag, and that Tag is what AddCarrier and both
        /// Add menus test to decide whether a node can be added. Runs at load and after each filter
        /// toggle.
        /// </summary>
        private bool PopulateAvailTree()
        {
            bool successLoadTree = false;
            treeAvail.BeginUpdate();
            treeAvail.Nodes.Clear();

            foreach (ServiceProvider sp in AppData.theServiceProvidersFile.ServiceProvidersList)
            {
                // The provider filter is an exact name match against the saved config's Provider.
                if (ShowOnlyCurrentProvider && AppData.CurrentConfig.Provider != sp.Name)
                    continue;
                
                // The global mode is taken from the first plan only, so on an HC25 a provider with
                // no plans is left out; otherwise it is listed with nothing under it.
                if (HideCDMAProv && (sp.Plans == null || sp.Plans.Count == 0 || sp.Plans[0].GlobalMode != CalvenexPhoneExt.GLOBALMODE.GSM))
                    continue;
                
                TreeNode spNode = new TreeNode(sp.Name);
                treeAvail.Nodes.Add(spNode);
                // A provider that passes the filters is listed even when Plans is null, just with
                // no children.
                if (sp.Plans == null)
                    continue;

                // Plans:
                foreach (ServicePlan plan in sp.Plans)
                {
                    // The plan filter compares only the plan name with the config's Plan.
                    if (ShowOnlyCurrentPlan && AppData.CurrentConfig.Plan != plan.Name)
                        continue;

                    TreeNode planNode = new TreeNode(plan.Name);
                    spNode.Nodes.Add(planNode);
                    // A matching plan is listed even when it has no connections.
                    if (plan.connections == null)
                        continue;

                    foreach (ConnectionSetup connection in plan.connections)
                    {
                        TreeNode connNode = new TreeNode(connection.Name);
                        connNode.Tag = connection;
                        planNode.Nodes.Add(connNode);
                        AddConnection(connNode, connection);
                    }
                }
            }

            treeAvail.EndUpdate();

            successLoadTree = true;   // Everything worked correctly
            return successLoadTree;
        }

        /// <summary>
        /// Rebuilds the bottom tree from the names in AppData.CurrentConfig.Connections, in list
        /// order, resolving each one through AppData.FindConnectionSetupByName. Names that no
        /// longer resolve are dropped from the config list. Connections that
        /// AppData.IsActiveConnection reports as active are drawn dark blue.
        /// </summary>
        private void RefreshExistTree()
        {
            treeExist.BeginUpdate();
            treeExist.Nodes.Clear();

            // This must run before the tree is built, because it can change Connections,
            // AutoPickConnection and DefaultConnection, and the tree has to show the result. It
            // can show modal dialogs, so any refresh may prompt the user.
            MainForm.ValidateConnectionList();
            // Load from the config.xml file instead of from Connections Manager.
            if (AppData.CurrentConfig.Connections != null)
            {
                // Names are collected and removed after the loop, because removing from a List
                // while foreach enumerates it throws InvalidOperationException.
                List<string> deleteList = new List<string>();
                foreach (string connectionName in AppData.CurrentConfig.Connections)
                {
                    // Find it in the "database"
                    ConnectionSetup connection = AppData.FindConnectionSetupByName(connectionName);
                    if (connection == null)
                    {
                        // This connection must no longer exist.
                        deleteList.Add(connectionName);
                        continue;
                    }

                    // Found a connection we will add to the Existing tree.
                    TreeNode node = AddConnectionNode(treeExist.Nodes, connection);
                    if (AppData.IsActiveConnection(connectionName))
                    {
                        node.ForeColor = Color.DarkBlue;
                    }
                }

                // Remove any missing connections from our list
                foreach (string connectionName in deleteList)
                {
                    AppData.CurrentConfig.Connections.Remove(connectionName);
                }
            }


            treeExist.EndUpdate();
        }

        /// <summary>
        /// Acts only when the selected top-tree node is a connection node. Provider, plan and
        /// detail nodes carry no ConnectionSetup and return quietly. The bottom tree is rebuilt
        /// only if GprsCsp.AddConnection returns normally, and the wait cursor is reset in finally
        /// either way.
        /// </summary>
        private void AddCarrier()
        {
            TreeNode node = treeAvail.SelectedNode;
            if (node == null)
            {
                return;
            }
            ConnectionSetup connection = node.Tag as ConnectionSetup;
            if (connection == null)
            {
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                GprsCsp.AddConnection(connection);
                RefreshExistTree();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Asks for confirmation, with OK as the default button, before calling
        /// GprsCsp.RemoveConnection. It then takes the node out of treeExist directly instead of
        /// running a full refresh, so ValidateConnectionList is not run here.
        /// </summary>
        private void RemoveCarrier()
        {
            TreeNode node = treeExist.SelectedNode;
            if (node == null)
            {
                return;
            }
            ConnectionSetup connection = node.Tag as ConnectionSetup;
            if (connection == null)
            {
                return;
            }

            string message = string.Format("Are you sure you want to remove '{0}'?", connection.Name);
            DialogResult result = MessageBox.Show(message, "Remove Data Settings",
                                                  MessageBoxButtons.OKCancel,
                                                  MessageBoxIcon.Question,
                                                  MessageBoxDefaultButton.Button1);

            if (result == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    GprsCsp.RemoveConnection(connection);

                    treeExist.BeginUpdate();
                    // The connection's top-level node is removed, also from one of its detail
                    // lines; the tree is not rebuilt from the config here.
                    if (node.Parent != null) node = node.Parent;
                    treeExist.Nodes.Remove(node);
                    // If we removed the "Default" connection, then something needs to change:
                    // update the color of the remaining nodes.
                    if (AppData.CurrentConfig.DefaultConnection != null)
                    {
                        // Nodes whose text equals DefaultConnection turn dark blue and all others
                        // black. A top-level node's text is the connection name. When
                        // DefaultConnection is null, the colors are left as they were.
                        foreach (TreeNode n in treeExist.Nodes)
                        {
                            if (AppData.CurrentConfig.DefaultConnection == n.Text)
                            {
                                n.ForeColor = Color.DarkBlue;
                            }
                            else
                            {
                                n.ForeColor = Color.Black;
                            }
                        }
                    }

                    treeExist.EndUpdate();
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Takes the ConnectionSetup from the selected bottom-tree node or from any of its detail
        /// lines. It passes the name to GprsCsp.SetDefaultConnection and rebuilds the tree so the
        /// highlight follows the new choice.
        /// </summary>
        private void SetSelectedAsDefault()
        {
            TreeNode node = treeExist.SelectedNode;
            if (node == null)
            {
                return;
            }
            ConnectionSetup connection = node.Tag as ConnectionSetup;
            if (connection == null)
            {
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                GprsCsp.SetDefaultConnection(connection.Name);
                RefreshExistTree();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void btnDefault_Click(object sender, System.EventArgs e)
        {
            SetSelectedAsDefault();
        }

        /// <summary>
        /// Switches to auto pick through GprsCsp and rebuilds the bottom tree. It needs no selected
        /// node, unlike the Selected and Remove entries, which return when nothing is selected.
        /// </summary>
        private void miAuto_Click(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                GprsCsp.SetAutopickConnection();
                RefreshExistTree();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void miExistDefault_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// The context menu's Add is enabled only for tagged nodes, which are the connection nodes.
        /// UpdateMenu0 applies the same test to the soft-key Add.
        /// </summary>
        private void treeAvail_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (e.Node != null)
            {
                miAvailAdd.Enabled = (e.Node.Tag != null);
                UpdateMenu0(true);
            }
        }

        private void btnAddCarrier_Click(object sender, System.EventArgs e)
        {
            AddCarrier();
        }

        private void miAvailAdd_Click(object sender, System.EventArgs e)
        {
            AddCarrier();
        }

        /// <summary>
        /// Any selected node enables Remove and the default submenu, detail lines included, because
        /// they carry the connection too.
        /// </summary>
        private void treeExist_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            bool enabled = (e.Node != null);
            miExistRemove.Enabled = enabled;
            miExistDefault.Enabled = enabled;
            UpdateMenu0(false);
        }

        /// <summary>
        /// Re-evaluated on every popup, because the selection can change without an AfterSelect,
        /// for example when RefreshExistTree clears and refills the tree.
        /// </summary>
        private void existContextMenu_Popup(object sender, System.EventArgs e)
        {
            bool enabled = (treeExist.SelectedNode != null);
            miExistRemove.Enabled = enabled;
            miExistDefault.Enabled = enabled;
        }

        /// <summary>
        /// A refresh reruns the config check inside RefreshExistTree, so it can raise the mismatch
        /// dialogs.
        /// </summary>
        private void btnRefresh_Click(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                RefreshExistTree();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void miExistRefresh_Click(object sender, System.EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                RefreshExistTree();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            RemoveCarrier();
        }

        private void miRemove_Click(object sender, System.EventArgs e)
        {
            RemoveCarrier();
        }

        // True Available Networks
        // False is Configured Networks
        private void UpdateMenu0(bool bAvailTree)
        {
            // mainMenu must already hold at least one item, because MenuItems[0] is read before
            // any swap. The Add item is recognized by reference and the Action item by its text
            // "Action". miMenu is added again on each swap so it stays second.
            if (bAvailTree)
            {
                if (mainMenu.MenuItems[0] != miActionAvail)
                {
                    mainMenu.MenuItems.Clear();
                    mainMenu.MenuItems.Add(miActionAvail);
                    mainMenu.MenuItems.Add(miMenu);
                }
                // Add is enabled only for a selected node that has a Tag, the same rule the
                // context menu uses.
                mainMenu.MenuItems[0].Enabled = (treeAvail.SelectedNode != null) && (treeAvail.SelectedNode.Tag != null);
            }
            else
            {
                if (mainMenu.MenuItems[0].Text != "Action")
                {
                    mainMenu.MenuItems.Clear();
                    mainMenu.MenuItems.Add(miActionExist);
                    mainMenu.MenuItems.Add(miMenu);
                }
                // Action stays enabled because each of its entries checks the selection itself.
                mainMenu.MenuItems[0].Enabled = true;
            }
        }

        private void treeAvail_GotFocus(object sender, System.EventArgs e)
        {
            UpdateMenu0(true);
        }

        private void treeExist_GotFocus(object sender, System.EventArgs e)
        {
            UpdateMenu0(false);
        }

        private void miExit_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Starts the control panel host with the applet path and index as its arguments. The
        /// process is started and not waited on.
        /// </summary>
        private void miOpenConnApplet_Click(object sender, EventArgs e)
        {
            Process proc = new Process();
            proc.StartInfo.FileName = "\\Windows\\ctlpnl.exe";
            proc.StartInfo.Arguments = "\\Windows\\cplmain.cpl, 19";
            proc.Start();
        }

        private void label1_ParentChanged(object sender, EventArgs e)
        {
        }

        private void miAction_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Showing all providers forces the plan filter off and greys out the plan toggle, while
        /// the plan check mark keeps its value. Turning the provider filter back on restores the
        /// plan filter from that mark. Example: with Show All Plans unchecked, switching Show All
        /// Providers on and then off leaves ShowOnlyCurrentPlan true, as it was before.
        /// </summary>
        private void miShowAllProviders_Click(object sender, EventArgs e)
        {
            ShowOnlyCurrentProvider = !ShowOnlyCurrentProvider;
            miShowAllProviders.Checked = !ShowOnlyCurrentProvider;

            // Turning off "Show Only Current Provider" turns off ShowOnlyCurrentPlan
            if (!ShowOnlyCurrentProvider)
            {
                miShowAllPlans.Enabled = false;
                ShowOnlyCurrentPlan = false;
            }
            else
            {
                miShowAllPlans.Enabled = true;
                ShowOnlyCurrentPlan = !miShowAllPlans.Checked;
            }
            PopulateAvailTree();
        }

        /// <summary>
        /// Flips only the plan filter. A disabled menu item cannot be clicked, so this runs only
        /// while the provider filter is on.
        /// </summary>
        private void miShowAllPlans_Click(object sender, EventArgs e)
        {
            ShowOnlyCurrentPlan = !ShowOnlyCurrentPlan;
            miShowAllPlans.Checked = !ShowOnlyCurrentPlan;

            PopulateAvailTree();
        }

        /// <summary>
        /// The last size MainForm_Resize acted on, so that repeated events with the same size do
        /// not redo the label layout.
        /// </summary>
        private Size oldsize;
        /// <summary>
        /// The splitter minimums as first read from splitter1, before any label height is added.
        /// The resize code sets MinExtra and MinSize to these values plus label heights.
        /// </summary>
        private int minTopPanel;
        private int minBottomePanel;

        /// <summary>
        /// Lays the two labels above their trees when the screen is taller than wide, and beside
        /// them when it is wider. The splitter minimums are the saved values plus the label heights
        /// in tall mode, and the saved values in wide mode.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            // When the size is unchanged, only the final clamp of the bottom panel runs.
            if (oldsize != this.Size)
            {
                oldsize = this.Size;
                // Save the system thickness of the splitter height
                if (minBottomePanel == 0)
                {
                    // Captured only while minBottomePanel is still zero, so later resizes keep
                    // building on the same base values.
                    minTopPanel = splitter1.MinExtra;
                    minBottomePanel = splitter1.MinSize;
                }

                if (this.Size.Height > this.Size.Width)
                {
                    // we've got vertical space
                    Graphics g = CreateGraphics();
                    // In tall mode each label is measured on one line and docked along the top of
                    // its panel.
                    Size sz = g.MeasureString(this.labelAvailable.Text, this.labelAvailable.Font).ToSize();
                    this.labelAvailable.Dock = DockStyle.Top;
                    this.labelAvailable.Size = sz;
                    // The minimums are set from the saved values, and the bottom panel trades the
                    // label height added before for this one, so repeated resizes do not grow them.
                    this.splitter1.MinExtra = minTopPanel + sz.Height;
                    sz = g.MeasureString(this.labelConfigured.Text, this.labelConfigured.Font).ToSize();
                    this.labelConfigured.Dock = DockStyle.Top;
                    this.labelConfigured.Size = sz;

                    // Example: with a base MinSize of 20 and a label height of 16, the first tall
                    // layout finds MinSize still at 20, so the panel grows by 16 minus 0 and
                    // MinSize becomes 36. A second tall layout grows it by 16 minus 16, which is
                    // nothing. Switching to wide later shrinks it by 36 minus 20 and restores
                    // MinSize to 20.
                    this.panelBottomHalf.Size = new Size(this.panelBottomHalf.Size.Width, this.panelBottomHalf.Size.Height + sz.Height - (splitter1.MinSize - minBottomePanel));
                    this.splitter1.MinSize = minBottomePanel + sz.Height;
                    g.Dispose();
                }
                else
                {
                    // Calculate if we might be forced into square-mode
                    Graphics g = CreateGraphics();
                    // In wide mode every space becomes a line break, so each word sits on its own
                    // line and the label can be docked narrow and tall beside its tree.
                    String str0 = this.labelAvailable.Text.Replace(' ', '\n');
                    String str1 = this.labelConfigured.Text.Replace(' ', '\n');
                    Size sz0 = g.MeasureString(str0, this.labelAvailable.Font).ToSize();
                    Size sz1 = g.MeasureString(str1, this.labelConfigured.Font).ToSize();
                    // Both labels get the wider of the two widths plus 10, so the two trees start
                    // at the same x. For widths of 50 and 42, both become 60.
                    if (sz0.Width > sz1.Width)
                    {
                        sz1.Width = sz0.Width = sz0.Width + 10;
                    }
                    else
                    {
                        sz0.Width = sz1.Width = sz1.Width + 10;
                    }
                    this.labelAvailable.Dock = DockStyle.Left;
                    this.labelAvailable.Size = sz0;
                    this.labelConfigured.Dock = DockStyle.Left;
                    this.labelConfigured.Size = sz1;
                    splitter1.MinExtra = minTopPanel;
                    // Takes back the label height that tall mode added. The amount is zero when
                    // the previous layout was already wide.
                    this.panelBottomHalf.Size = new Size(this.panelBottomHalf.Size.Width, this.panelBottomHalf.Size.Height - (splitter1.MinSize - minBottomePanel));
                    splitter1.MinSize = minBottomePanel;
                    g.Dispose();
                }
            }
            // If the top panel is shorter than MinExtra, or the bottom panel leaves it too little
            // room, the bottom panel is resized to the form height minus the splitter minus
            // MinExtra. Example: a height of 300, a splitter of 4 and a MinExtra of 40 give 256.
            if ((this.panelTopHalf.Size.Height < splitter1.MinExtra)
                || (splitter1.MinExtra + this.splitter1.Size.Height + this.panelBottomHalf.Size.Height > this.Size.Height))
            {
                this.panelBottomHalf.Size = new Size(this.panelBottomHalf.Size.Width,
                    this.Size.Height
                    - this.splitter1.Size.Height
                    - splitter1.MinExtra);
            }
        }

        /// <summary>
        /// Compares the connection names in AppData.CurrentConfig with the entries in
        /// GprsCsp.CMConnections after UpdateCMConnectionList. It then checks that the config's
        /// auto pick and default match which entries are enabled. Each disagreement shows
        /// FormConfigMismatch. In most branches, Yes with UseCellStartSettings pushes the config to
        /// the manager through GprsCsp.UpdateConfigManager, and Yes without it rewrites the config
        /// from the manager. Any other answer changes nothing. Returns at once when the config
        /// lists no connections.
        /// </summary>
        public static void ValidateConnectionList()
        {
            if (AppData.CurrentConfig.Connections == null || AppData.CurrentConfig.Connections.Count == 0)
            {
                return;
            }

            int inBoth = 0;
            int missingFromDatabase = 0;
            int enabledCount = 0;
            string enabledConnectionName = null;
            FormConfigMismatch form = null;

            // Starts as a copy of the config names. Each name matched in the manager is removed,
            // so what remains after the loop is the config names the manager lacks.
            List<string> missingConnections = new List<string>(AppData.CurrentConfig.Connections);

            GprsCsp.UpdateCMConnectionList();

            // inBoth counts manager entries named in the config, and missingFromDatabase counts
            // manager entries not named there, so their sum is the manager's entry count.
            // enabledConnectionName ends up holding the last enabled entry's name.
            foreach (GprsCsp.CMConnectionItem conn in GprsCsp.CMConnections)
            {
                if (conn.Enabled)
                {
                    ++enabledCount;
                    enabledConnectionName = conn.Name;
                }

                if (missingConnections.Contains(conn.Name))
                {
                    ++inBoth;
                    missingConnections.Remove(conn.Name);
                }
                else
                {
                    ++missingFromDatabase;
                }
            }

            // inAutoPick examples: three entries all enabled gives true; three entries with one
            // enabled gives false; a single enabled entry gives false; no entries at all gives
            // true.
            int newTotal = inBoth + missingFromDatabase;
            // inAutoPick is set to true if all AutoPick property is 'on' or if no connection
            //   is missing from the database and no connection is 'on'.
            bool inAutoPick = (newTotal == enabledCount && enabledCount != 1) || enabledCount == 0;

            // If some Connection Manager entries are missing
            if (inBoth != AppData.CurrentConfig.Connections.Count)
            {
                // Some connections in config file are missing from the Connections Manager
                form = new FormConfigMismatch();
                // Reached when some config name has no manager entry. Because the test compares
                // counts, a config that lists the same name twice also lands here.
                form.MessageText = Resources.MissingCellstartConnection;

                DialogResult fcmResult = form.ShowDialog();
                if (fcmResult == DialogResult.Yes)
                {
                    if (form.UseCellStartSettings)
                    {
                        // They no longer exist in the database, so we can't configure them the way they wore.
                        // But, fill up our data structure with the actual connections that exist in
                        // the database.
                        GprsCsp.UpdateConfigManager();
                        // After the config is pushed to the manager, the list is reloaded and the
                        // counts are recomputed, this time with Contains against the config and no
                        // removal, so the checks below see the updated manager.
                        GprsCsp.UpdateCMConnectionList();

                        inBoth = 0;
                        missingFromDatabase = 0;
                        enabledCount = 0;
                        enabledConnectionName = null;

                        foreach (GprsCsp.CMConnectionItem conn in GprsCsp.CMConnections)
                        {
                            if (conn.Enabled)
                            {
                                ++enabledCount;
                                enabledConnectionName = conn.Name;
                            }

                            if (AppData.CurrentConfig.Connections.Contains(conn.Name))
                            {
                                ++inBoth;
                            }
                            else
                            {
                                ++missingFromDatabase;
                            }
                        }
                        newTotal = inBoth + missingFromDatabase;
                        inAutoPick = (newTotal == enabledCount && enabledCount != 1) || enabledCount == 0;
                    }
                    else
                    {
                        // Config names without a manager entry are dropped, and auto pick and the
                        // default are rederived from the manager's state before saving.
                        foreach (string connName in missingConnections)
                        {
                            AppData.CurrentConfig.Connections.Remove(connName);
                        }

                        // If all the connections got deleted we need to set AutoPick and
                        // clear the default connection.  If only some connections were
                        // deleted we may need to update the default connection to a new
                        // value, or set it to AutoPick.
                        if (inAutoPick)
                        {
                            AppData.CurrentConfig.AutoPickConnection = true;
                            AppData.CurrentConfig.DefaultConnection = null;
                        }
                        else
                        {
                            AppData.CurrentConfig.AutoPickConnection = false;
                            if (AppData.CurrentConfig.Connections.Contains(enabledConnectionName))
                            {
                                AppData.CurrentConfig.DefaultConnection = enabledConnectionName;
                            }
                            else
                            {
                                AppData.CurrentConfig.DefaultConnection = null;
                            }
                        }
                        AppData.SaveAppConfig();
                    }
                } // form.ShowDialog()
            } // inBoth != AppData.CurrentConfig.Connections.Count

            // Now update the AutoPick and Connection specified parameters.

            bool updateConfig = false;
            bool updateDb = false;
            // This second check runs whatever the first one decided, reusing the same
            // FormConfigMismatch instance with a new message.
            if (AppData.CurrentConfig.AutoPickConnection)
            {
                // Config file says AutoPick, but the connections say otherwise.
                if (!inAutoPick && newTotal != 1)
                {
                    // The mismatch needs the manager to be out of auto pick and to have other than
                    // exactly one entry; a single entry is accepted either way.
                    if (form == null)
                    {
                        form = new FormConfigMismatch();
                    }
                    form.MessageText = Resources.CellStartAutoPickError;

                    DialogResult fcmResult = form.ShowDialog();
                    if (fcmResult == DialogResult.Yes)
                    {
                        if (form.UseCellStartSettings)
                        {
                            updateDb = true;
                        }
                        else
                        {
                            // Adopting the manager's state turns auto pick off. The last enabled
                            // entry becomes the default only if the config lists it; otherwise the
                            // old default stays.
                            AppData.CurrentConfig.AutoPickConnection = false;
                            if (AppData.CurrentConfig.Connections.Contains(enabledConnectionName))
                            {
                                AppData.CurrentConfig.DefaultConnection = enabledConnectionName;
                            }
                            updateConfig = true;
                        }
                    } // form.ShowDialog()
                }
            }
            else
            {
                // With auto pick off in the config, a manager state that reads as auto pick is a
                // mismatch.
                if (inAutoPick)
                {
                    if (form == null)
                    {
                        form = new FormConfigMismatch();
                    }
                    form.MessageText = Resources.NCAutoPickError;

                    DialogResult fcmResult = form.ShowDialog();
                    if (fcmResult == DialogResult.Yes)
                    {
                        if (form.UseCellStartSettings)
                        {
                            updateDb = true;
                        }
                        else
                        {
                            AppData.CurrentConfig.AutoPickConnection = true;
                            AppData.CurrentConfig.DefaultConnection = null;
                            updateConfig = true;
                        }
                    } // form.ShowDialog()
                }
                else
                {
                    // This branch is reached with at least one entry enabled, so an enabledCount
                    // other than one means two or more enabled but not all of them, and no single
                    // default can be read. Any Yes here writes to the manager, whatever
                    // UseCellStartSettings says.
                    if (enabledCount != 1)
                    {
                        if (form == null)
                        {
                            form = new FormConfigMismatch();
                        }
                        form.MessageText = Resources.DefaultConnMissConf;

                        DialogResult fcmResult = form.ShowDialog();
                        if (fcmResult == DialogResult.Yes)
                        {
                            updateDb = true;
                            // Writing to the manager needs a default when auto pick is off, so the
                            // first saved connection is taken.
                            if (!AppData.CurrentConfig.AutoPickConnection && AppData.CurrentConfig.DefaultConnection == null && AppData.CurrentConfig.Connections.Count > 0)
                            {
                                AppData.CurrentConfig.DefaultConnection = AppData.CurrentConfig.Connections[0];
                                updateConfig = true;
                            }
                        } // form.ShowDialog()
                    }
                    else if ((AppData.CurrentConfig.DefaultConnection != null && AppData.CurrentConfig.DefaultConnection != enabledConnectionName)
                             || (AppData.CurrentConfig.DefaultConnection == null && AppData.CurrentConfig.Connections.Contains(enabledConnectionName)))
                    {
                        if (form == null)
                        {
                            form = new FormConfigMismatch();
                        }
                        // With exactly one entry enabled, the defaults differ when the config
                        // names another connection, or names none while still listing the enabled
                        // one.
                        form.MessageText = Resources.DefaultConnNotSame;

                        DialogResult fcmResult = form.ShowDialog();
                        if (fcmResult == DialogResult.Yes)
                        {
                            if (form.UseCellStartSettings)
                            {
                                updateDb = true;
                            }
                            else
                            {
                                if (AppData.CurrentConfig.Connections.Contains(enabledConnectionName))
                                {
                                    AppData.CurrentConfig.DefaultConnection = enabledConnectionName;
                                }
                                else
                                {
                                    AppData.CurrentConfig.DefaultConnection = null;
                                }
                                updateConfig = true;
                            }
                        } // form.ShowDialog()
                    }
                }
            }
            // Both flags are set together only in the branch that also picks a first default. In
            // that case the config is saved first and the manager update follows.
            if (updateConfig)
            {
                AppData.SaveAppConfig();
            }
            if (updateDb)
            {
                GprsCsp.UpdateConfigManager();
            }
        }

        /// <summary>
        /// Opens help at the Network Connections bookmark as a modal dialog and disposes the form
        /// once the dialog closes.
        /// </summary>
        private void menuItemHelp_Click(object sender, EventArgs e)
        {
            FormHelp form = new FormHelp();
            form.Bookmark = "#NetworkConnections";
            form.ShowDialog();
            form.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies their text, sizes and docking from the form's resources,
        /// and wires the events. mainMenu starts with miAction and miMenu, and Form1_Load later
        /// replaces miAction through UpdateMenu0. The context menu's default submenu uses the same
        /// Auto pick and Selected handlers as the runtime Action menu.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.miAction = new System.Windows.Forms.MenuItem();
            this.miMenu = new System.Windows.Forms.MenuItem();
            this.miOpenConnApplet = new System.Windows.Forms.MenuItem();
            this.miRefresh = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miShowAllProviders = new System.Windows.Forms.MenuItem();
            this.miShowAllPlans = new System.Windows.Forms.MenuItem();
            this.treeAvail = new System.Windows.Forms.TreeView();
            this.availContextMenu = new System.Windows.Forms.ContextMenu();
            this.miAvailAdd = new System.Windows.Forms.MenuItem();
            this.treeExist = new System.Windows.Forms.TreeView();
            this.existContextMenu = new System.Windows.Forms.ContextMenu();
            this.miExistRefresh = new System.Windows.Forms.MenuItem();
            this.miExistDefault = new System.Windows.Forms.MenuItem();
            this.miExistContextAutoPick = new System.Windows.Forms.MenuItem();
            this.miExistContextSelected = new System.Windows.Forms.MenuItem();
            this.miExistRemove = new System.Windows.Forms.MenuItem();
            this.labelAvailable = new System.Windows.Forms.Label();
            this.labelConfigured = new System.Windows.Forms.Label();
            this.splashTimer = new System.Windows.Forms.Timer();
            this.panelTopHalf = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panelBottomHalf = new System.Windows.Forms.Panel();
            this.menuItemHelp = new System.Windows.Forms.MenuItem();
            this.panelTopHalf.SuspendLayout();
            this.panelBottomHalf.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.miAction);
            this.mainMenu.MenuItems.Add(this.miMenu);
            // 
            // miAction
            // 
            resources.ApplyResources(this.miAction, "miAction");
            // 
            // miMenu
            // 
            this.miMenu.MenuItems.Add(this.miOpenConnApplet);
            this.miMenu.MenuItems.Add(this.miRefresh);
            this.miMenu.MenuItems.Add(this.menuItem1);
            this.miMenu.MenuItems.Add(this.menuItemHelp);
            resources.ApplyResources(this.miMenu, "miMenu");
            // 
            // miOpenConnApplet
            // 
            resources.ApplyResources(this.miOpenConnApplet, "miOpenConnApplet");
            this.miOpenConnApplet.Click += new System.EventHandler(this.miOpenConnApplet_Click);
            // 
            // miRefresh
            // 
            resources.ApplyResources(this.miRefresh, "miRefresh");
            this.miRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.miShowAllProviders);
            this.menuItem1.MenuItems.Add(this.miShowAllPlans);
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // miShowAllProviders
            // 
            resources.ApplyResources(this.miShowAllProviders, "miShowAllProviders");
            this.miShowAllProviders.Click += new System.EventHandler(this.miShowAllProviders_Click);
            // 
            // miShowAllPlans
            // 
            resources.ApplyResources(this.miShowAllPlans, "miShowAllPlans");
            this.miShowAllPlans.Click += new System.EventHandler(this.miShowAllPlans_Click);
            // 
            // treeAvail
            // 
            this.treeAvail.ContextMenu = this.availContextMenu;
            resources.ApplyResources(this.treeAvail, "treeAvail");
            this.treeAvail.Name = "treeAvail";
            this.treeAvail.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeAvail_AfterSelect);
            this.treeAvail.GotFocus += new System.EventHandler(this.treeAvail_GotFocus);
            // 
            // availContextMenu
            // 
            this.availContextMenu.MenuItems.Add(this.miAvailAdd);
            // 
            // miAvailAdd
            // 
            resources.ApplyResources(this.miAvailAdd, "miAvailAdd");
            this.miAvailAdd.Click += new System.EventHandler(this.miAvailAdd_Click);
            // 
            // treeExist
            // 
            this.treeExist.ContextMenu = this.existContextMenu;
            resources.ApplyResources(this.treeExist, "treeExist");
            this.treeExist.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.treeExist.Name = "treeExist";
            this.treeExist.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeExist_AfterSelect);
            this.treeExist.GotFocus += new System.EventHandler(this.treeExist_GotFocus);
            // 
            // existContextMenu
            // 
            this.existContextMenu.MenuItems.Add(this.miExistRefresh);
            this.existContextMenu.MenuItems.Add(this.miExistDefault);
            this.existContextMenu.MenuItems.Add(this.miExistRemove);
            this.existContextMenu.Popup += new System.EventHandler(this.existContextMenu_Popup);
            // 
            // miExistRefresh
            // 
            resources.ApplyResources(this.miExistRefresh, "miExistRefresh");
            this.miExistRefresh.Click += new System.EventHandler(this.miExistRefresh_Click);
            // 
            // miExistDefault
            // 
            this.miExistDefault.MenuItems.Add(this.miExistContextAutoPick);
            this.miExistDefault.MenuItems.Add(this.miExistContextSelected);
            resources.ApplyResources(this.miExistDefault, "miExistDefault");
            // 
            // miExistContextAutoPick
            // 
            resources.ApplyResources(this.miExistContextAutoPick, "miExistContextAutoPick");
            this.miExistContextAutoPick.Click += new System.EventHandler(this.miAuto_Click);
            // 
            // miExistContextSelected
            // 
            resources.ApplyResources(this.miExistContextSelected, "miExistContextSelected");
            this.miExistContextSelected.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // miExistRemove
            // 
            resources.ApplyResources(this.miExistRemove, "miExistRemove");
            this.miExistRemove.Click += new System.EventHandler(this.miRemove_Click);
            // 
            // labelAvailable
            // 
            this.labelAvailable.BackColor = System.Drawing.SystemColors.Info;
            resources.ApplyResources(this.labelAvailable, "labelAvailable");
            this.labelAvailable.Name = "labelAvailable";
            this.labelAvailable.ParentChanged += new System.EventHandler(this.label1_ParentChanged);
            // 
            // labelConfigured
            // 
            this.labelConfigured.BackColor = System.Drawing.SystemColors.Info;
            resources.ApplyResources(this.labelConfigured, "labelConfigured");
            this.labelConfigured.Name = "labelConfigured";
            // 
            // splashTimer
            // 
            this.splashTimer.Interval = 10;
            this.splashTimer.Tick += new System.EventHandler(this.splashTimer_Tick);
            // 
            // panelTopHalf
            // 
            this.panelTopHalf.BackColor = System.Drawing.SystemColors.Info;
            this.panelTopHalf.Controls.Add(this.treeAvail);
            this.panelTopHalf.Controls.Add(this.labelAvailable);
            resources.ApplyResources(this.panelTopHalf, "panelTopHalf");
            this.panelTopHalf.Name = "panelTopHalf";
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // 
            // panelBottomHalf
            // 
            this.panelBottomHalf.Controls.Add(this.treeExist);
            this.panelBottomHalf.Controls.Add(this.labelConfigured);
            resources.ApplyResources(this.panelBottomHalf, "panelBottomHalf");
            this.panelBottomHalf.Name = "panelBottomHalf";
            // 
            // menuItemHelp
            // 
            resources.ApplyResources(this.menuItemHelp, "menuItemHelp");
            this.menuItemHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Info;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelTopHalf);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panelBottomHalf);
            this.Menu = this.mainMenu;
            this.Name = "MainForm";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.panelTopHalf.ResumeLayout(false);
            this.panelBottomHalf.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
