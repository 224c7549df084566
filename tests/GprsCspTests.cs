/*
 * Exercises how GprsCsp writes connections into the connection manager: adding entries, switching
 * between a default and autopick, removing the default, cutting long names short, and writing
 * saved connections back after the store is deleted. Enabled reads the resulting state as a map
 * from each entry's name to its Enabled flag.
 */
using System.Collections.Generic;
using System.IO;
using CellularDataSetup;
using Xunit;

namespace CellularDataSetup.Tests {
	public class GprsCspTests {
		internal static Dictionary<string, bool> Enabled() {
			// The list must be refreshed first so that CMConnections reflects the current store.
			GprsCsp.UpdateCMConnectionList();
			Dictionary<string, bool> d = new Dictionary<string, bool>();
			foreach (GprsCsp.CMConnectionItem item in GprsCsp.CMConnections) d[item.Name] = item.Enabled;
			return d;
		}

		[Fact]
		public void ConnectionJobsWriteTheConnectionManager() {
			TestData.Reset();
			ConnectionSetup web = TestData.Connection("Acme Mobile-Web-East");
			ConnectionSetup dial = TestData.Connection("Verizon-Dial-East");

			GprsCsp.AddConnection(web);
			GprsCsp.AddConnection(dial);
			// The connection added last becomes the default, and with autopick off only the
			// default is enabled.
			Assert.Equal("Verizon-Dial-East", AppData.CurrentConfig.DefaultConnection);
			Assert.Equal(new Dictionary<string, bool> { { "Acme Mobile-Web-East", false }, { "Verizon-Dial-East", true } }, Enabled());
			// GPRS entries carry the apn; PPP entries carry the phone number.
			Assert.Equal("web.acme", GprsCsp.QueryConnectionCsp("CM_GPRSEntries")[0].apn);
			Assert.Equal("#777", GprsCsp.QueryConnectionCsp("CM_PPPEntries")[0].phone);

			// Autopick enables every entry.
			GprsCsp.SetAutopickConnection();
			Assert.Equal(new Dictionary<string, bool> { { "Acme Mobile-Web-East", true }, { "Verizon-Dial-East", true } }, Enabled());
			Assert.True(GprsCsp.CMAutoPick);

			GprsCsp.SetDefaultConnection("Acme Mobile-Web-East");
			Assert.Equal(new Dictionary<string, bool> { { "Acme Mobile-Web-East", true }, { "Verizon-Dial-East", false } }, Enabled());

			// Removing the default promotes the first remaining connection.
			GprsCsp.RemoveConnection(web);
			Assert.Equal("Verizon-Dial-East", AppData.CurrentConfig.DefaultConnection);
			Assert.Equal(new Dictionary<string, bool> { { "Verizon-Dial-East", true } }, Enabled());

			// A name longer than the 20 characters the device keeps stays the enabled default.
			ConnectionSetup longName = TestData.Connection("Acme Mobile-Web-West");
			longName.Name = "Acme Mobile-Web-West-2";
			GprsCsp.AddConnection(longName);
			GprsCsp.UpdateConfigManager();
			// The 22-character name is stored cut to its first 20 characters. That entry is
			// enabled as the new default and the earlier default is turned off.
			Assert.Equal(new Dictionary<string, bool> { { "Verizon-Dial-East", false }, { "Acme Mobile-Web-West", true } }, Enabled());
		}

		[Fact]
		public void RestoreAfterColdBootWritesTheSavedConnectionsBack() {
			TestData.Reset();
			GprsCsp.AddConnection(TestData.Connection("Acme Mobile-Web-East"));
			GprsCsp.AddConnection(TestData.Connection("Verizon-Dial-East"));
			// With the store file gone, UpdateConfigManager rebuilds the entries from the saved
			// configuration, keeping the same pattern of enabled entries.
			File.Delete(Path.Combine(TestData.AppDir, "ConfigManagerStore.xml"));
			GprsCsp.UpdateConfigManager();
			Assert.Equal(new Dictionary<string, bool> { { "Acme Mobile-Web-East", false }, { "Verizon-Dial-East", true } }, Enabled());

			File.Delete(Path.Combine(TestData.AppDir, "ConfigManagerStore.xml"));
			// When the configuration says autopick, the rebuild enables every entry.
			AppData.CurrentConfig.AutoPickConnection = true;
			GprsCsp.UpdateConfigManager();
			Assert.Equal(new Dictionary<string, bool> { { "Acme Mobile-Web-East", true }, { "Verizon-Dial-East", true } }, Enabled());
		}
	}
}
