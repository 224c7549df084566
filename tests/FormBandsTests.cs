/*
 * Checks how FormBands maps the modem's frequency-band bitmask onto its check boxes, and back, for
 * two MODEM_TYPE values. Modem sets the environment variable and then builds a modem object in GSM
 * mode with a known mask. ApplyBands shows the form, lets the test read and change boxes, then
 * applies the change through the first menu item.
 */
using System;
using System.Windows.Forms;
using CellularDataSetup;
using Xunit;
using Bands = CellularDataSetup.CalvenexPhoneExt.FREQUENCY_BANDS;

namespace CellularDataSetup.Tests {
	public class FormBandsTests {
		static CalvenexPhoneExt Modem(string type, Bands bands) {
			// MODEM_TYPE is set before the modem object is constructed.
			Environment.SetEnvironmentVariable("MODEM_TYPE", type);
			CalvenexPhoneExt modem = new CalvenexPhoneExt();
			modem.SetGlobalMode(CalvenexPhoneExt.GLOBALMODE.GSM);
			modem.SetFrequencyBands(bands);
			return modem;
		}

		/// <summary>Shows FormBands, runs act on it, then applies and closes it.</summary>
		static void ApplyBands(CalvenexPhoneExt modem, Action<FormBands> act) {
			FormBands form = new FormBands();
			form.calvenex = modem;
			// With no answer given, any message box raised while applying is simply closed,
			// including a refusal.
			using (TestData.CloseMessageBoxes())
			using (TestData.WhenShown<FormBands>(f => { act(f); f.Menu.MenuItems[0].PerformClick(); f.Close(); })) {
				form.ShowDialog();
			}
		}

		static CheckBox Box(Form f, string name) { return TestData.Find<CheckBox>(f, name); }

		[Fact]
		public void Pxs8BoxesFollowTheMaskAndApplyWritesThem() {
			CalvenexPhoneExt modem = Modem("PXS8", Bands.GSM_900 | Bands.WCDMA_2100 | Bands.CDMA_800);
			ApplyBands(modem, f => {
				Assert.True(Box(f, "checkBoxGSM900").Checked && Box(f, "checkBoxWCDMA5").Checked && Box(f, "checkBoxCDMA800").Checked);
				// The CDMA box reflects its bit in the mask but is disabled while the modem is in
				// GSM mode.
				Assert.False(Box(f, "checkBoxGSM850").Checked || Box(f, "checkBoxCDMA800").Enabled);
				Box(f, "checkBoxGSM900").Checked = false;
				Box(f, "checkBoxWCDMA1").Checked = true;
			});
			// The mask starts as GSM_900|WCDMA_2100|CDMA_800. Unchecking GSM900 clears GSM_900,
			// and checking WCDMA1 sets WCDMA_800 on this modem type, giving
			// WCDMA_800|WCDMA_2100|CDMA_800.
			Assert.Equal(Bands.WCDMA_800 | Bands.WCDMA_2100 | Bands.CDMA_800, modem.GetFrequenceBands());

			// In CDMA mode a mask without a CDMA band is refused before it is written.
			modem.SetGlobalMode(CalvenexPhoneExt.GLOBALMODE.CDMA);
			ApplyBands(modem, f => Box(f, "checkBoxCDMA800").Checked = false);
			modem.SetGlobalMode(CalvenexPhoneExt.GLOBALMODE.GSM);
			Assert.Equal(Bands.WCDMA_800 | Bands.WCDMA_2100 | Bands.CDMA_800, modem.GetFrequenceBands());
		}

		[Fact]
		public void Hc25ShowsItsOwnBoxesAndWritesItsOwnBands() {
			CalvenexPhoneExt modem = Modem("HC25", Bands.GSM_850 | Bands.WCDMA_1900);
			try {
				ApplyBands(modem, f => {
					// On this modem type the WCDMA1 box is labelled 850 and maps to WCDMA_850,
					// while WCDMA2 maps to WCDMA_1900. Checking WCDMA1 therefore adds WCDMA_850 to
					// GSM_850|WCDMA_1900.
					Assert.Equal("850", Box(f, "checkBoxWCDMA1").Text);
					Assert.False(Box(f, "checkBoxWCDMA4").Visible || Box(f, "checkBoxCDMA800").Visible);
					Assert.True(Box(f, "checkBoxGSM850").Checked && Box(f, "checkBoxWCDMA2").Checked && !Box(f, "checkBoxWCDMA1").Checked);
					Box(f, "checkBoxWCDMA1").Checked = true;
				});
				Assert.Equal(Bands.GSM_850 | Bands.WCDMA_850 | Bands.WCDMA_1900, modem.GetFrequenceBands());
			} finally {
				// Clears MODEM_TYPE even when an assertion fails.
				Environment.SetEnvironmentVariable("MODEM_TYPE", null);
			}
		}
	}
}
