/*
 * Lists the shared service providers and lets the user add, edit or remove them through
 * FormEditAProvider and a confirmation box, changing AppData.theServiceProvidersFile in place. The
 * dirtydata flag records any change. On close the user either saves the tree to disk or has it
 * reloaded from ServiceProviders2.xml, which discards the in-memory edits.
 */
using System;
using System.Windows.Forms;

namespace CellularDataSetup {
    public partial class FormEditServProv : Form {
        public FormEditServProv() { InitializeComponent(); }

        /// <summary>
        /// Rebuilds the list from the shared provider list, selects the first entry, and enables
        /// Edit and Remove only when at least one provider exists.
        /// </summary>
        private void LoadServProv() {
            this.listBoxProviders.Items.Clear();
            if(AppData.theServiceProvidersFile != null && AppData.theServiceProvidersFile.ServiceProvidersList != null && 0 != AppData.theServiceProvidersFile.ServiceProvidersList.Count) {
                foreach(ServiceProvider prov in AppData.theServiceProvidersFile.ServiceProvidersList) {
                    this.listBoxProviders.Items.Add(prov);
                }
                this.listBoxProviders.SelectedIndex = 0;
                menuItemEditProv.Enabled = true;
                menuItemRemoveProvider.Enabled = true;
            } else {
                menuItemEditProv.Enabled = false;
                menuItemRemoveProvider.Enabled = false;
            }
        }
        public ServiceProvider CurProv = null;
        /// <summary>
        /// Set by an add, a remove or an edit that reports changes; read only when the form closes.
        /// </summary>
        bool dirtydata = false;
		private void FormEditServProv_Load(object sender, EventArgs e) { LoadServProv(); }

		private void menuItemAddProvider_Click(object sender, EventArgs e) {
			FormEditAProvider form = new FormEditAProvider();
            DialogResult res = form.ShowDialog();
            if (res == DialogResult.OK) {
				// The list is rebuilt so that whatever the dialog changed is shown, and then the
				// dialog's provider is selected.
				dirtydata = true;
                LoadServProv();
                this.listBoxProviders.SelectedItem = form.theProvider;
            }
		}

		private void menuItemRemoveProvider_Click(object sender, EventArgs e) {
            DialogResult res = MessageBox.Show("Are you sure you want to remove service provider \"" + this.listBoxProviders.Text + "\"?", "Remove Service Provider",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);
			if (res== DialogResult.Yes) {
                AppData.theServiceProvidersFile.ServiceProvidersList.Remove((ServiceProvider)this.listBoxProviders.SelectedItem);
				// The index is read before the item leaves the list box. Removing index 2 of three
				// items leaves two, so index 1, the new last item, is selected; an empty list
				// gives -1, which clears the selection.
				int curIndex = this.listBoxProviders.SelectedIndex;
				this.listBoxProviders.Items.Remove(this.listBoxProviders.SelectedItem);
				if(curIndex < this.listBoxProviders.Items.Count) {
					this.listBoxProviders.SelectedIndex = curIndex;
				} else {
					this.listBoxProviders.SelectedIndex = this.listBoxProviders.Items.Count - 1;
				}
				dirtydata = true;

                if (0 == AppData.theServiceProvidersFile.ServiceProvidersList.Count) {
                    menuItemEditProv.Enabled = false;
                    menuItemRemoveProvider.Enabled = false;
                }
            }
		}

		private void menuItemHelpLeft_Click(object sender, EventArgs e) {
			FormHelp help = new FormHelp();
            help.Bookmark = "#EditProviders";
			help.ShowDialog();
			help.Dispose();
		}

		private void FormEditServProv_Closed(object sender, EventArgs e) {
			if(dirtydata) {
				DialogResult res = MessageBox.Show("Service provider data was updated. Save changes to service provider file?", "CellStart", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
				if(res == DialogResult.Yes) {
					AppData.SaveServiceProviders();
				} else {
					// Declining reloads the last saved file, so this session's edits are dropped
					// from memory as well.
					AppData.LoadServiceProviders();
				}
			}
		}

		private void menuItemEditProv_Click(object sender, EventArgs e) {
			FormEditAProvider frm = new FormEditAProvider();
			frm.theProvider = this.listBoxProviders.SelectedItem as ServiceProvider;
			DialogResult res = frm.ShowDialog();
			if(res == DialogResult.OK) {
				if(frm.dirtydata) {
					LoadServProv();
					this.listBoxProviders.SelectedItem = frm.theProvider;
					dirtydata = true;
				}
			}
			// Plan changes mark the data dirty even when the dialog was not closed with OK.
			dirtydata |= frm.dirtyPlans;
		}
    } // partial class FormEditServProv
} // namespace CellularDataSetup
