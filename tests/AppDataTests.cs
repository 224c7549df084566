using System.Collections.Generic;
using System.IO;
using System.Xml;
using CellularDataSetup;
using Xunit;

namespace CellularDataSetup.Tests {
	public class AppDataTests {
		[Fact]
		public void ImportGroupsCarriersIntoProvidersPlansAndConnections() {
			TestData.Reset();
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

		[Theory]
		[InlineData("<serviceproviders><location name='A'><provider name='B'><plan name='C' apn='a/b' /></provider></location></serviceproviders>")]
		[InlineData("<serviceproviders><location><provider name='B'><plan name='C' /></provider></location></serviceproviders>")]
		[InlineData("<carriers />")]
		public void CarrierParserRejectsBadFiles(string xml) {
			string file = Path.GetTempFileName();
			File.WriteAllText(file, xml);
			Assert.Throws<XmlException>(() => new CarrierFileParser(file).Parse());
		}
	}
}
