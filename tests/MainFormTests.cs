using System.Windows.Forms;
using CellularDataSetup;
using Xunit;

namespace CellularDataSetup.Tests {
	public class MainFormTests {
		static void SetUpAndDropDialFromConnectionManager() {
			TestData.Reset();
			GprsCsp.AddConnection(TestData.Connection("Acme Mobile-Web-East"));
			GprsCsp.AddConnection(TestData.Connection("Verizon-Dial-East"));
			GprsCsp.RemoveCarrier(new Carrier("Verizon-Dial-East", null, null, null, null, null, null, null, null, false, "CM_PPPEntries"));
		}

		[Fact]
		public void ValidateConnectionListAsksNothingWhenBothAgree() {
			TestData.Reset();
			GprsCsp.AddConnection(TestData.Connection("Acme Mobile-Web-East"));
			bool shown = false;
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
			Assert.Equal(2, GprsCsp.QueryConnectionCsp("CM_GPRSEntries").Count + GprsCsp.QueryConnectionCsp("CM_PPPEntries").Count);

			SetUpAndDropDialFromConnectionManager();
			using (TestData.WhenShown<FormConfigMismatch>(f => {
				TestData.Find<RadioButton>(f, "radioButtonUseCM").Checked = true;
				f.Menu.MenuItems[0].PerformClick();
			})) {
				MainForm.ValidateConnectionList();
			}
			Assert.Equal(new[] { "Acme Mobile-Web-East" }, AppData.CurrentConfig.Connections);
			Assert.True(AppData.CurrentConfig.AutoPickConnection);
		}
	}
}
