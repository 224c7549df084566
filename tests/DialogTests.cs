/*
 * Drives four dialogs modally: choosing a provider, applying a plan's mode, editing a plan and
 * editing a provider. TestData.WhenShown supplies the handler that acts on each dialog once it
 * appears. Each test then checks the returned DialogResult and what the dialog changed in AppData
 * or on the modem.
 */
using System.Windows.Forms;
using CellularDataSetup;
using Xunit;

namespace CellularDataSetup.Tests {
	public class DialogTests {
		[Fact]
		public void SelectProviderConfirmsWhenClosedAndCancelsFromItsMenu() {
			TestData.Reset();
			ServiceProvider acme = AppData.FindServiceProvider("Acme Mobile");
			FormSelectProv form = new FormSelectProv();
			form.CurProv = acme;
			form.CurPlan = acme.Plans[1];
			TestData.WhenShown<FormSelectProv>(f => f.Close());
			// Closing the form without using its menu confirms the choice, so the preset provider
			// and plan come back unchanged as NewProv and NewPlan.
			Assert.Equal(DialogResult.OK, form.ShowDialog());
			Assert.Same(acme, form.NewProv);
			Assert.Same(acme.Plans[1], form.NewPlan);

			form = new FormSelectProv();
			// The first menu item cancels, so ShowDialog returns Cancel.
			TestData.WhenShown<FormSelectProv>(f => f.Menu.MenuItems[0].PerformClick());
			Assert.Equal(DialogResult.Cancel, form.ShowDialog());

			// A provider saved before its first plan is not offered; on an HC25 only GSM providers are.
			AppData.theServiceProvidersFile.ServiceProvidersList.Add(new ServiceProvider("Zed Mobile", ServiceProvider.ActivationType.None));
			form = new FormSelectProv();
			form.FilterCDMAProv = true;
			int listed = -1;
			TestData.WhenShown<FormSelectProv>(f => { listed = TestData.Find<ComboBox>(f, "comboBoxProviders").Items.Count; f.Close(); });
			form.ShowDialog();
			// Only one provider is listed: the added provider has no plan yet, and the filter
			// drops the CDMA provider.
			Assert.Equal(1, listed);
		}

		[Fact]
		public void ApplyingConfigSetsThePlansModeOnTheModem() {
			TestData.Reset();
			ServiceProvider verizon = AppData.FindServiceProvider("Verizon");
			FormApplyingConfig form = new FormApplyingConfig();
			form.calvenex = new CalvenexPhoneExt();
			// The modem starts in GSM, so finding it in CDMA afterwards proves the form wrote the
			// plan's mode.
			form.calvenex.SetGlobalMode(CalvenexPhoneExt.GLOBALMODE.GSM);
			form.Provider = verizon;
			form.Plan = verizon.Plans[0];
			// No WhenShown handler is needed, because the form closes itself once the mode change
			// reports back.
			Assert.Equal(DialogResult.OK, form.ShowDialog());
			Assert.Equal(CalvenexPhoneExt.GLOBALMODE.CDMA, form.calvenex.GetGlobalMode());
			// The modem is put back into GSM mode after the check.
			form.calvenex.SetGlobalMode(CalvenexPhoneExt.GLOBALMODE.GSM);
		}

		[Fact]
		public void EditPlanGivesOkWhenRenamedAndCancelWhenUnchanged() {
			TestData.Reset();
			ServiceProvider acme = AppData.FindServiceProvider("Acme Mobile");
			FormEditPlan form = new FormEditPlan();
			form.theProvider = acme;
			form.thePlan = acme.Plans[0];
			TestData.WhenShown<FormEditPlan>(f => { TestData.Find<TextBox>(f, "textBoxName").Text = "Zed"; f.Close(); });
			Assert.Equal(DialogResult.OK, form.ShowDialog());
			// The renamed plan now sorts after the other plan, which shows the plan list is kept
			// in name order.
			Assert.Equal(new[] { "Acme Mobile-West", "Zed" }, acme.Plans.ConvertAll(p => p.Name));

			form = new FormEditPlan();
			form.theProvider = acme;
			form.thePlan = acme.Plans[0];
			TestData.WhenShown<FormEditPlan>(f => f.Close());
			// Closing without a change returns Cancel.
			Assert.Equal(DialogResult.Cancel, form.ShowDialog());
		}

		[Fact]
		public void EditProviderWithAnEmptyNameStaysOpenOnRetryAndClosesOnCancel() {
			TestData.Reset();
			bool stayedOpen = false;
			TestData.WhenShown<FormEditAProvider>(f => {
				TestData.Find<TextBox>(f, "textBoxServiceProvName").Text = "";
				// Closing with an empty name raises a message box. Answering Retry keeps the form
				// open; answering Cancel lets it close, so ShowDialog returns Cancel.
				using (TestData.CloseMessageBoxes("Retry")) f.Close();
				stayedOpen = f.Visible;
				using (TestData.CloseMessageBoxes("Cancel")) f.Close();
			});
			Assert.Equal(DialogResult.Cancel, new FormEditAProvider().ShowDialog());
			Assert.True(stayedOpen);
		}
	}
}
