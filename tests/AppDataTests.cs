/*
 * Checks AppData's static provider and configuration data: importing the carrier file, saving and
 * reloading providers, round-tripping the app configuration and showing the file version on the
 * About form. A theory also checks that the carrier parser rejects bad files. Every test but that
 * theory starts with TestData.Reset, because AppData keeps its data in static fields that all
 * tests share.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using CellularDataSetup;
using Xunit;

namespace CellularDataSetup.Tests {
	public class AppDataTests {
		[Fact]
		public void ImportGroupsCarriersIntoProvidersPlansAndConnections() {
			TestData.Reset();
			// The test imports, saves and then reloads, so the assertions below read objects
			// rebuilt from the saved file and not the imported ones.
			AppData.ImportServiceProviders();
			AppData.SaveServiceProviders();
			Assert.True(File.Exists(Path.Combine(TestData.AppDir, "ServiceProviders2.1.xml")));
			AppData.LoadServiceProviders();

			List<ServiceProvider> list = AppData.theServiceProvidersFile.ServiceProvidersList;
			Assert.Equal(new[] { "Acme Mobile", "Verizon" }, list.ConvertAll(p => p.Name));
			ServiceProvider acme = list[0];
			Assert.Equal(ServiceProvider.ActivationType.None, acme.Activation);
			Assert.Equal(new[] { "Acme Mobile-East", "Acme Mobile-West" }, acme.Plans.ConvertAll(p => p.Name));
			Assert.Equal(CalvenexPhoneExt.GLOBALMODE.GSM, acme.Plans[0].GlobalMode);
			// Typical first, then by name; names cut to 20 characters.
			Assert.Equal(new[] { "Acme Mobile-Web-East", "Acme Mobile-Picture " }, acme.Plans[0].connections.ConvertAll(c => c.Name));
			// Index 1 holds the non-typical connection, because typical connections sort ahead of
			// the rest.
			ConnectionSetup pictures = acme.Plans[0].connections[1];
			Assert.Equal(new[] { "mms.acme", "u", "p" }, new[] { pictures.APN, pictures.User, pictures.Password });
			Assert.False(pictures.Typical);

			ServiceProvider verizon = list[1];
			Assert.Equal(ServiceProvider.ActivationType.Verizon, verizon.Activation);
			Assert.Equal(CalvenexPhoneExt.GLOBALMODE.CDMA, verizon.Plans[0].GlobalMode);
			ConnectionSetup dial = verizon.Plans[0].connections[0];
			Assert.Equal(ConnectionSetup.ConnectionType.PPP, dial.Type);
			Assert.Equal("#777", dial.Phone);
		}

		[Fact]
		public void SavedProviderEditIsReadBackAndTheEarlierFileKept() {
			TestData.Reset();
			AppData.FindServiceProvider("Verizon").Name = "Zed";
			AppData.SaveServiceProviders();
			AppData.LoadServiceProviders();
			Assert.Equal("Zed", AppData.theServiceProvidersFile.ServiceProvidersList[1].Name);
			// After the save, ServiceProviders2.1.xml still holds the old provider name, while the
			// reload above shows the new one.
			Assert.Contains("<Name>Verizon</Name>", File.ReadAllText(Path.Combine(TestData.AppDir, "ServiceProviders2.1.xml")));
		}

		[Fact]
		public void ConfigRoundTripsAndKeepsConnectionsSortedWithoutDuplicates() {
			TestData.Reset();
			AppConfig config = AppData.CurrentConfig;
			config.Provider = "Acme Mobile";
			config.Plan = "Acme Mobile-East";
			// AddConnection returns true for a new name and false for a name already in the list.
			// The list read back below is ["a", "b"] even though "b" was added first.
			Assert.True(config.AddConnection("b"));
			Assert.True(config.AddConnection("a"));
			Assert.False(config.AddConnection("b"));
			config.DefaultConnection = "b";
			config.SetupComplete = config.SkipDisclaimer = true;
			AppData.SaveAppConfig();
			// Clearing CurrentConfig makes LoadAppConfig build a fresh object, so the checks below
			// read what was written to disk.
			AppData.CurrentConfig = null;
			AppData.LoadAppConfig();
			config = AppData.CurrentConfig;
			Assert.Equal(new[] { "Acme Mobile", "Acme Mobile-East", "b" }, new[] { config.Provider, config.Plan, config.DefaultConnection });
			Assert.Equal(new[] { "a", "b" }, config.Connections);
			// AutoPickConnection was never set, so it must come back false.
			Assert.True(config.SetupComplete && config.SkipDisclaimer && !config.AutoPickConnection);
		}

		[Theory]
		[InlineData("<serviceproviders><location name='A'><provider name='B'><plan name='C' apn='a/b' /></provider></location></serviceproviders>")]
		[InlineData("<serviceproviders><location><provider name='B'><plan name='C' /></provider></location></serviceproviders>")]
		[InlineData("<carriers />")]
		public void CarrierParserRejectsBadFiles(string xml) {
			string file = Path.GetTempFileName();
			File.WriteAllText(file, xml);
			Assert.Throws<XmlException>(() => new CarrierFileParser(file).Parse());
		}

		[Fact]
		public void AboutShowsTheImportedCarrierFileVersion() {
			TestData.Reset();
			using (AboutForm about = new AboutForm()) {
				// The handler is registered before ShowDialog, because ShowDialog blocks until the
				// form closes.
				TestData.WhenShown<AboutForm>(f => f.Close());
				about.ShowDialog();
				// The label keeps its text after Close, so this reads the version of the imported
				// carrier file, "2".
				Assert.Equal("2", TestData.Find<Label>(about, "lblXmlFileVersion").Text);
			}
		}
	}
}
