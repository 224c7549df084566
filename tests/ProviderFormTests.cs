/*
 * Runs ProviderForm through Application.Run and checks its start paths: showing the saved plan,
 * stopping when the provider file is missing, restoring connections at the launch after a cold
 * boot, Begin Setup, Edit Providers, and opening connections before any setup. The configuration
 * is written with SaveConfig and CurrentConfig cleared, so each launch must read it from disk.
 * Handlers registered with WhenShown act on each form the run opens; message boxes are answered
 * and their texts collected.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CellularDataSetup;
using Xunit;

namespace CellularDataSetup.Tests {
	/// <summary>The main window run as Program.Main runs it, its menus clicked as a user would.</summary>
	public class ProviderFormTests {
		static string[] Shown(Form f) {
			return new[] { TestData.Find<TextBox>(f, "textBoxProvider").Text, TestData.Find<TextBox>(f, "textBoxPlan").Text };
		}

		/// <summary>
		/// Clearing CurrentConfig after the save forces the next launch to load the configuration
		/// from the file.
		/// </summary>
		static void SaveConfig(string provider, string plan) {
			AppData.CurrentConfig.Provider = provider;
			AppData.CurrentConfig.Plan = plan;
			AppData.SaveAppConfig();
			AppData.CurrentConfig = null;
		}

		/// <summary>Runs the program as the launch after a cold boot, answering Yes; returns the messages shown.</summary>
		static List<string> LaunchAtStartup() {
			List<string> messages = new List<string>();
			// Startup is reset in finally, so a failed run does not leave later tests in startup
			// mode.
			Program.Startup = true;
			try {
				// Every message box is answered Yes, and its text is added to messages.
				using (TestData.CloseMessageBoxes("Yes", messages)) {
					Application.Run(new ProviderForm());
				}
			} finally {
				Program.Startup = false;
			}
			return messages;
		}

		[Fact]
		public void StartShowsTheSavedPlanOrClosesOnAMissingProviderFile() {
			TestData.Reset();
			SaveConfig("Acme Mobile", "Acme Mobile-West");
			string[] shown = null;
			// The handler reads the two text boxes and then closes the form, which ends
			// Application.Run.
			using (TestData.WhenShown<ProviderForm>(f => { shown = Shown(f); f.Close(); })) {
				Application.Run(new ProviderForm());
			}
			Assert.Equal(new[] { "Acme Mobile", "Acme Mobile-West" }, shown);

			// With ServiceProviders2.xml removed, the launch shows exactly one box, the load
			// failure, and returns without showing the form.
			File.Delete(Path.Combine(TestData.AppDir, "ServiceProviders2.xml"));
			List<string> messages = new List<string>();
			using (TestData.CloseMessageBoxes(null, messages)) {
				Application.Run(new ProviderForm());
			}
			Assert.StartsWith("Failed to load service provider XML file", Assert.Single(messages));
			// The launch after a cold boot stops there too, with no restore after it.
			AppData.LoadAppConfig();
			AppData.CurrentConfig.SetupComplete = true;
			SaveConfig("Acme Mobile", "Acme Mobile-West");
			Assert.StartsWith("Failed to load service provider XML file", Assert.Single(LaunchAtStartup()));
		}

		[Fact]
		public void StartupAfterColdBootRestoresTheSavedConnections() {
			TestData.Reset();
			GprsCsp.AddConnection(TestData.Connection("Acme Mobile-Web-East"));
			GprsCsp.AddConnection(TestData.Connection("Verizon-Dial-East"));
			AppData.CurrentConfig.SetupComplete = true;
			SaveConfig("Acme Mobile", "Acme Mobile-East");
			// Removing the store file empties the connection manager, as a cold boot does.
			File.Delete(Path.Combine(TestData.AppDir, "ConfigManagerStore.xml"));
			List<string> messages;
			bool stayedOpen = false;
			// The flag stays false because the startup restore ends the run without showing the
			// form.
			using (TestData.WhenShown<ProviderForm>(f => { stayedOpen = true; f.Close(); }, 10000)) {
				messages = LaunchAtStartup();
			}
			// Two boxes appear: the question about restoring, answered Yes, and then the
			// confirmation.
			Assert.Equal(2, messages.Count);
			Assert.Contains("restore the previous settings", messages[0]);
			Assert.Equal("Cellular modem setup restored.", messages[1]);
			Assert.False(stayedOpen);
			// The restore brings back the saved pattern, with the dial-up default enabled and the
			// other entry off.
			Assert.Equal(new Dictionary<string, bool> { { "Acme Mobile-Web-East", false }, { "Verizon-Dial-East", true } }, GprsCspTests.Enabled());
		}

		[Fact]
		public void BeginSetupOnGsmModemSwitchesToTheCdmaPlanAndSavesItsConnection() {
			TestData.Reset();
			CalvenexPhoneExt modem = new CalvenexPhoneExt();
			// The modem starts in GSM, so choosing the CDMA provider must switch it to CDMA.
			modem.SetGlobalMode(CalvenexPhoneExt.GLOBALMODE.GSM);
			string[] shown = null;
			try {
				using (TestData.WhenShown<FormSelectProv>(f => {
					// The CDMA provider is picked, and closing the dialog confirms the choice.
					TestData.Find<ComboBox>(f, "comboBoxProviders").SelectedItem = AppData.FindServiceProvider("Verizon");
					f.Close();
				}))
				using (TestData.CloseMessageBoxes())
				using (TestData.WhenShown<SplashForm>(f => f.Close()))
				using (TestData.WhenShown<MainForm>(f => f.Close()))
				using (TestData.WhenShown<ProviderForm>(f => { f.Menu.MenuItems[0].PerformClick(); shown = Shown(f); f.Close(); })) {
					Application.Run(new ProviderForm());
				}
				Assert.Equal(CalvenexPhoneExt.GLOBALMODE.CDMA, modem.GetGlobalMode());
			} finally {
				modem.SetGlobalMode(CalvenexPhoneExt.GLOBALMODE.GSM);
			}
			Assert.Equal(new[] { "Verizon", "Verizon-East" }, shown);
			// Reloading from disk shows the provider, plan and default connection were all saved,
			// with SetupComplete set and only the dial-up entry enabled.
			AppData.CurrentConfig = null;
			AppData.LoadAppConfig();
			AppConfig config = AppData.CurrentConfig;
			Assert.Equal(new[] { "Verizon", "Verizon-East", "Verizon-Dial-East" }, new[] { config.Provider, config.Plan, config.DefaultConnection });
			Assert.True(config.SetupComplete);
			Assert.Equal(new Dictionary<string, bool> { { "Verizon-Dial-East", true } }, GprsCspTests.Enabled());
		}

		[Fact]
		public void BeginSetupTakesAPlanAddedWithNoConnectionYet() {
			TestData.Reset();
			// The plan has no connections and is added only once ProviderForm is shown, just
			// before Begin Setup, so the selection dialog can offer it.
			ServicePlan north = new ServicePlan("Verizon-North", "North", CalvenexPhoneExt.GLOBALMODE.CDMA);
			string[] shown = null;
			try {
				using (TestData.WhenShown<FormSelectProv>(f => {
					TestData.Find<ComboBox>(f, "comboBoxProviders").SelectedItem = AppData.FindServiceProvider("Verizon");
					TestData.Find<ComboBox>(f, "comboBoxPlan").SelectedItem = north;
					f.Close();
				}))
				using (TestData.WhenShown<SplashForm>(f => f.Close()))
				using (TestData.WhenShown<MainForm>(f => f.Close()))
				using (TestData.WhenShown<ProviderForm>(f => {
					// As Edit Providers leaves it in this run: a new plan before its first connection.
					AppData.FindServiceProvider("Verizon").Plans.Add(north);
					f.Menu.MenuItems[0].PerformClick();
					shown = Shown(f);
					f.Close();
				})) {
					Application.Run(new ProviderForm());
				}
			} finally {
				// A new modem object is used here; the test above shows that a mode set through
				// one object is read through another.
				new CalvenexPhoneExt().SetGlobalMode(CalvenexPhoneExt.GLOBALMODE.GSM);
			}
			Assert.Equal(new[] { "Verizon", "Verizon-North" }, shown);
		}

		[Fact]
		public void EditProvidersSavesANewProviderAndKeepsTheEarlierFile() {
			TestData.Reset();
			// Yes answers the prompt raised on leaving the provider editor. Inside that editor,
			// the first menu's first item opens FormEditAProvider, where the new name is typed.
			using (TestData.CloseMessageBoxes("Yes"))
			using (TestData.WhenShown<FormEditAProvider>(f => { TestData.Find<TextBox>(f, "textBoxServiceProvName").Text = "Zed Mobile"; f.Close(); }))
			using (TestData.WhenShown<FormEditServProv>(f => { f.Menu.MenuItems[0].MenuItems[0].PerformClick(); f.Close(); }))
			using (TestData.WhenShown<ProviderForm>(f => { f.Menu.MenuItems[1].MenuItems[3].MenuItems[0].PerformClick(); f.Close(); })) {
				Application.Run(new ProviderForm());
			}
			AppData.LoadServiceProviders();
			Assert.NotNull(AppData.FindServiceProvider("Zed Mobile"));
			// After the save, ServiceProviders2.1.xml exists next to the provider file.
			Assert.True(File.Exists(Path.Combine(TestData.AppDir, "ServiceProviders2.1.xml")));
		}

		[Fact]
		public void ConnectionsBeforeAnySetupOpensNetworkConnections() {
			TestData.Reset();
			// With no configuration, no setup has been done, yet menu path 1, 2 still opens
			// MainForm.
			AppData.CurrentConfig = null;
			bool opened = false;
			using (TestData.WhenShown<SplashForm>(f => f.Close()))
			using (TestData.WhenShown<MainForm>(f => { opened = true; f.Close(); }))
			using (TestData.WhenShown<ProviderForm>(f => { f.Menu.MenuItems[1].MenuItems[2].PerformClick(); f.Close(); })) {
				Application.Run(new ProviderForm());
			}
			Assert.True(opened);
		}

		[Fact]
		public void StartupRestoresTheConnectionsWhenTheSavedProviderWasRemoved() {
			TestData.Reset();
			GprsCsp.AddConnection(TestData.Connection("Acme Mobile-Web-East"));
			AppData.CurrentConfig.SetupComplete = true;
			SaveConfig("Verizon", "Verizon-East");
			// The saved provider is removed from the provider file before the cold-boot launch.
			// The restore still runs, and its confirmation is the second message.
			AppData.theServiceProvidersFile.ServiceProvidersList.Remove(AppData.FindServiceProvider("Verizon"));
			AppData.SaveServiceProviders();
			File.Delete(Path.Combine(TestData.AppDir, "ConfigManagerStore.xml"));
			List<string> messages = LaunchAtStartup();
			Assert.Equal("Cellular modem setup restored.", messages[1]);
			Assert.Equal(new Dictionary<string, bool> { { "Acme Mobile-Web-East", true } }, GprsCspTests.Enabled());
		}
	}
}
