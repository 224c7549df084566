/*
 * Dialog that shows the modem serial number, read through the phone wrapper, as IMEI text and
 * returns OK or Cancel to the code that shows it.
 */
using System;
using System.Windows.Forms;

namespace CellularDataSetup {
	public partial class FormIMEI : Form {
		/// <summary>
		/// The caller must set this before the form loads, because FormIMEI_Load uses it without a
		/// null check.
		/// </summary>
		public CalvenexPhoneExt calvenex = null;

		public FormIMEI() {
			InitializeComponent();
		}

		private void FormIMEI_Load(object sender, EventArgs e) {
			CalvenexPhoneExt.RILEQUIPMENTINFOW info = new CalvenexPhoneExt.RILEQUIPMENTINFOW();
			// If the call fails, the label keeps its designer text saying the IMEI is not
			// available.
			if (calvenex.GetEquipmentInfo(ref info)) {
				label_IMEI.Text = "IMEI: " + info.szSerialNumber;
			}
		}

		// Closing the window confirms, as the handheld's ok did.
		private void FormIMEI_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			// Cancel from the menu sets DialogResult before closing, so that value is kept here.
			if (DialogResult == DialogResult.None) DialogResult = DialogResult.OK;
		}

		private void menuItemCancel_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void menuItemHelp_Click(object sender, EventArgs e) {
			FormHelp form = new FormHelp();
			// The bookmark is set before the modal help form is shown.
			form.Bookmark = "#PhoneInfo";
			form.ShowDialog();
		}

	}
}
