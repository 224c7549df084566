/*
 * Tests MainForm. ValidateConnectionList compares the configuration's saved connection names with
 * the connection manager and, on a mismatch, acts on the choice made in FormConfigMismatch. The
 * first menu item accepts that choice, with or without radioButtonUseCM checked. Other tests cover
 * removing a connection from the tree's context menu, the show-all-providers menu, and whether
 * resizing keeps the same layout.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CellularDataSetup;
using Xunit;

namespace CellularDataSetup.Tests {
	public class MainFormTests {
		/// <summary>
		/// Leaves two saved connections while the dial-up entry exists only in the configuration,
		/// so the two lists disagree.
		/// </summary>
		static void SetUpAndDropDialFromConnectionManager() {
			TestData.Reset();
			GprsCsp.AddConnection(TestData.Connection("Acme Mobile-Web-East"));
			GprsCsp.AddConnection(TestData.Connection("Verizon-Dial-East"));
			// Only the name and the CM_PPPEntries section are given; the other fields of the
			// Carrier are null.
			GprsCsp.RemoveCarrier(new Carrier("Verizon-Dial-East", null, null, null, null, null, null, null, null, false, "CM_PPPEntries"));
		}

		[Fact]
		public void ValidateConnectionListAsksNothingWhenBothAgree() {
			TestData.Reset();
			GprsCsp.AddConnection(TestData.Connection("Acme Mobile-Web-East"));
			bool shown = false;
			// The handler sets the flag only if a mismatch dialog appears.
			using (TestData.WhenShown<FormConfigMismatch>(f => { shown = true; f.Close(); })) {
				MainForm.ValidateConnectionList();
			}
			Assert.False(shown);
			Assert.Equal(new[] { "Acme Mobile-Web-East" }, AppData.CurrentConfig.Connections);
		}

		[Fact]
		public void MissingConnectionIsRestoredOrDroppedAsChosen() {
			SetUpAndDropDialFromConnectionManager();
			using (TestData.WhenShown<FormConfigMismatch>(f => f.Menu.MenuItems[0].PerformClick())) {
				MainForm.ValidateConnectionList();
			}
			// Accepting the default choice writes the missing entry back, leaving two entries
			// across both sections.
			Assert.Equal(2, GprsCsp.QueryConnectionCsp("CM_GPRSEntries").Count + GprsCsp.QueryConnectionCsp("CM_PPPEntries").Count);

			SetUpAndDropDialFromConnectionManager();
			using (TestData.WhenShown<FormConfigMismatch>(f => {
				// Checking radioButtonUseCM makes the configuration take the connection manager's
				// list, and also turns autopick on.
				TestData.Find<RadioButton>(f, "radioButtonUseCM").Checked = true;
				f.Menu.MenuItems[0].PerformClick();
			})) {
				MainForm.ValidateConnectionList();
			}
			Assert.Equal(new[] { "Acme Mobile-Web-East" }, AppData.CurrentConfig.Connections);
			Assert.True(AppData.CurrentConfig.AutoPickConnection);
		}

		[Fact]
		public void DroppingTheOnlySavedConnectionLeavesNoDefaultToTake() {
			TestData.Reset();
			GprsCsp.AddConnection(TestData.Connection("Acme Mobile-Web-West"));
			GprsCsp.AddConnection(TestData.Connection("Acme Mobile-Picture "));
			GprsCsp.AddConnection(TestData.Connection("Verizon-Dial-East"));
			GprsCsp.SetAutopickConnection();
			// The user turned one entry off in the connection settings.
			GprsCsp.ProcessXml(@"<wap-provisioningdoc><characteristic type=""CM_GPRSEntries""><characteristic type=""Acme Mobile-Web-West""><parm name=""Enabled"" value=""0"" /></characteristic></characteristic></wap-provisioningdoc>");
			// The saved list names a connection that the connection manager never received.
			AppData.CurrentConfig.Connections = new List<string> { "Acme Mobile-Web-East" };
			AppData.CurrentConfig.AutoPickConnection = false;
			AppData.CurrentConfig.DefaultConnection = "Acme Mobile-Web-East";
			using (TestData.WhenShown<FormConfigMismatch>(f => {
				// A second mismatch dialog follows the first, so its handler is registered inside
				// the outer one before the click that leads to it.
				TestData.WhenShown<FormConfigMismatch>(g => g.Menu.MenuItems[0].PerformClick(), 500);
				TestData.Find<RadioButton>(f, "radioButtonUseCM").Checked = true;
				f.Menu.MenuItems[0].PerformClick();
			})) {
				MainForm.ValidateConnectionList();
			}
			// After taking the connection manager's side, no saved connection and no default
			// remain.
			Assert.Empty(AppData.CurrentConfig.Connections);
			Assert.Null(AppData.CurrentConfig.DefaultConnection);
		}

		[Fact]
		public void RemoveFromADetailLineTakesTheConnectionsNode() {
			TestData.Reset();
			GprsCsp.AddConnection(TestData.Connection("Acme Mobile-Web-East"));
			int left = -1;
			using (MainForm main = new MainForm()) {
				TestData.WhenShown<MainForm>(f => {
					TreeView tree = TestData.Find<TreeView>(f, "treeExist");
					// A child node, which is a detail line, is selected. Context menu item 2
					// removes the whole connection node above it, and OK answers the confirmation.
					tree.SelectedNode = tree.Nodes[0].Nodes[0];
					using (TestData.CloseMessageBoxes("OK")) tree.ContextMenu.MenuItems[2].PerformClick();
					left = tree.Nodes.Count;
					f.Close();
				});
				main.ShowDialog();
			}
			Assert.Equal(0, left);
			// The connection manager is left with no entries either.
			Assert.Empty(GprsCspTests.Enabled());
		}

		[Fact]
		public void ShowAllProvidersListsAProviderWithNoPlanAndAPlanWithNoConnection() {
			TestData.Reset();
			// As Edit Providers leaves them in this run: a new provider before its first plan, a new plan before its first connection.
			AppData.theServiceProvidersFile.ServiceProvidersList.Add(new ServiceProvider("Zed Mobile", ServiceProvider.ActivationType.None));
			AppData.FindServiceProvider("Verizon").Plans.Add(new ServicePlan("Verizon-North", "North", CalvenexPhoneExt.GLOBALMODE.CDMA));
			int providers = -1;
			using (MainForm main = new MainForm()) {
				TestData.WhenShown<MainForm>(f => {
					// Menu path 1, 2, 0 shows all providers.
					f.Menu.MenuItems[1].MenuItems[2].MenuItems[0].PerformClick();
					providers = TestData.Find<TreeView>(f, "treeAvail").Nodes.Count;
					f.Close();
				});
				main.ShowDialog();
			}
			// Three providers appear: the two from the file plus the one that has no plan.
			Assert.Equal(3, providers);
		}

		[Fact]
		public void ResizesTallerThanWideKeepTheSameLayout() {
			TestData.Reset();
			int[] first = null, again = null;
			using (MainForm main = new MainForm()) {
				TestData.WhenShown<MainForm>(f => {
					Splitter splitter = TestData.Find<Splitter>(f, "splitter1");
					Panel bottom = TestData.Find<Panel>(f, "panelBottomHalf");
					// The form goes from 480x640 to 480x600 and back. The splitter limits and the
					// bottom panel height must match the first reading, so the layout depends on
					// the size alone and not on the previous layout.
					f.Size = new Size(480, 640);
					first = new[] { splitter.MinExtra, splitter.MinSize, bottom.Height };
					f.Size = new Size(480, 600);
					f.Size = new Size(480, 640);
					again = new[] { splitter.MinExtra, splitter.MinSize, bottom.Height };
					f.Close();
				});
				main.ShowDialog();
			}
			Assert.Equal(first, again);
		}
	}
}
