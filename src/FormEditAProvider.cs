/*
 * Edits a service provider's name, activation type and plan list, or creates a provider when the
 * caller passes none. Load fills the controls from theProvider, and the Plan/Location menu opens
 * FormEditPlan or removes plans, setting dirtyPlans. Closing validates the name, writes name and
 * activation back and sets dirtydata. A new provider is added to the shared AppData provider list,
 * and the list is re-sorted by name whenever dirtydata is set. The DialogResult is OK when
 * anything changed and Cancel otherwise.
 */
using System;
using System.Windows.Forms;

namespace CellularDataSetup
{
	public class FormEditAProvider : System.Windows.Forms.Form
	{
		/// <summary>
		/// These two values are the only activation types offered in the combo box.
		/// </summary>
		private const ServiceProvider.ActivationType AT_None = ServiceProvider.ActivationType.None; 
		private const ServiceProvider.ActivationType AT_Dalradex = ServiceProvider.ActivationType.Verizon; 

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxServiceProvName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox comboBoxActivation;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox comboBoxPlans;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItemNew;
		private System.Windows.Forms.MenuItem menuItemEdit;
		private System.Windows.Forms.MenuItem menuItemRemove;
		private System.Windows.Forms.MenuItem menuItemHelp;

		// Fields

		public ServiceProvider theProvider;
		/// <summary>
		/// Set when the name or activation changes or the provider is new; it also triggers
		/// re-sorting the shared list.
		/// </summary>
		public bool dirtydata;
		/// <summary>
		/// Set by plan additions, edits and removals, and by connection changes reported from
		/// FormEditPlan.
		/// </summary>
		public bool dirtyPlans;
		/// <summary>
		/// True only when Load had to create the provider, which makes Closing add it to the shared
		/// list.
		/// </summary>
		private bool newProvider;
	
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (this.components != null) 
				{
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemNew = new System.Windows.Forms.MenuItem();
			this.menuItemEdit = new System.Windows.Forms.MenuItem();
			this.menuItemRemove = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxServiceProvName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.comboBoxActivation = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.comboBoxPlans = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItemHelp);
            this.menuItem1.MenuItems.Add(this.menuItemNew);
            this.menuItem1.MenuItems.Add(this.menuItemEdit);
            this.menuItem1.MenuItems.Add(this.menuItemRemove);
            this.menuItem1.Text = "Plan/Location";
            // 
            // menuItemNew
            // 
            this.menuItemNew.Text = "New";
            this.menuItemNew.Click += new System.EventHandler(this.menuItemNew_Click);
            // 
            // menuItemEdit
            // 
            this.menuItemEdit.Text = "Edit";
            this.menuItemEdit.Click += new System.EventHandler(this.menuItemEdit_Click);
            // 
            // menuItemRemove
            // 
            this.menuItemRemove.Text = "Remove";
            this.menuItemRemove.Click += new System.EventHandler(this.menuItemRemove_Click);
			// 
			// menuItemHelp
			this.menuItemHelp.Text = "Help";
			this.menuItemHelp.Click += new System.EventHandler(this.menuItemHelp_Click);
			// 
			// label1
			this.label1.Location = new System.Drawing.Point(3, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(366, 40);
			this.label1.Text = "Service Provider Name:";
			// 
			// textBoxServiceProvName
			this.textBoxServiceProvName.Location = new System.Drawing.Point(3, 52);
			this.textBoxServiceProvName.Name = "textBoxServiceProvName";
			this.textBoxServiceProvName.Size = new System.Drawing.Size(366, 41);
			this.textBoxServiceProvName.TabIndex = 1;
			// 
			// label2
			this.label2.Location = new System.Drawing.Point(3, 109);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(366, 40);
			this.label2.Text = "Activation Type:";
			// 

            this.comboBoxActivation.Location = new System.Drawing.Point(3, 152);
			this.comboBoxActivation.Name = "comboBoxActivation";
			this.comboBoxActivation.Size = new System.Drawing.Size(366, 41);
			this.comboBoxActivation.TabIndex = 3;
			// 
			// label3
			this.label3.Location = new System.Drawing.Point(3, 208);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(366, 40);
			this.label3.Text = "Plans/Locations:";
			// 

            this.comboBoxPlans.Location = new System.Drawing.Point(3, 241);
			this.comboBoxPlans.Name = "comboBoxPlans";
			this.comboBoxPlans.Size = new System.Drawing.Size(366, 41);
			this.comboBoxPlans.TabIndex = 5;
			// 
			// FormEditAProvider
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(640, 376);
			this.Controls.Add(this.comboBoxPlans);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.comboBoxActivation);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxServiceProvName);
			this.Controls.Add(this.label1);
			this.Location = new System.Drawing.Point(0, 52);
			this.Menu = this.mainMenu1;
			this.Name = "FormEditAProvider";
			this.Text = "Edit Provider";
			this.Load += new System.EventHandler(this.FormEditAProvider_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormEditAProvider_Closing);
			this.ResumeLayout(false);
		}
		#endregion

		public FormEditAProvider()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Rebuilds the plan combo from the provider's plans and selects the first. Edit and Remove
		/// are enabled only while at least one plan exists, and callers reselect a specific plan
		/// afterwards.
		/// </summary>
		private void LoadServPlans()
		{
			this.comboBoxPlans.Items.Clear();

			if(this.theProvider.Plans != null && this.theProvider.Plans.Count > 0)
			{
				foreach(ServicePlan sp in this.theProvider.Plans)
				{
					comboBoxPlans.Items.Add(sp);
				}
				this.comboBoxPlans.SelectedIndex = 0;
				this.menuItemEdit.Enabled = true;
				this.menuItemRemove.Enabled = true;
			}
			else
			{
				this.menuItemEdit.Enabled = false;
				this.menuItemRemove.Enabled = false;
			}
		}

		private void FormEditAProvider_Load(object sender, System.EventArgs e)
		{
			// A null provider from the caller means create mode; the new object goes back out
			// through theProvider.
			if(this.theProvider == null)
			{
				this.theProvider = new ServiceProvider();
				this.newProvider = true;
			}
			this.textBoxServiceProvName.Text = this.theProvider.Name;
			this.comboBoxActivation.Items.Add(AT_None);
			this.comboBoxActivation.Items.Add(AT_Dalradex);
			foreach (object o in this.comboBoxActivation.Items)
				if (this.theProvider.Activation == (ServiceProvider.ActivationType)o) 
				{
					this.comboBoxActivation.SelectedItem = o;
					break;
				}
			
			LoadServPlans();
		}

		private void FormEditAProvider_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(this.textBoxServiceProvName.Text.Length == 0)
			{
				DialogResult dr = MessageBox.Show("Provider name may not be empty!", "Error", MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				// Retry keeps the form open. Cancel lets it close, as Cancel unless plans were
				// changed on an existing provider.
				if(dr == DialogResult.Retry) e.Cancel = true;
				else if(!this.dirtyPlans || this.newProvider) this.DialogResult = DialogResult.Cancel;
				return;
			}

			// A new provider has no name yet, so the null test treats it as renamed.
			if(this.theProvider.Name == null || this.theProvider.Name != this.textBoxServiceProvName.Text)	// new Prov or renamed Prov
			{
				this.theProvider.Name = this.textBoxServiceProvName.Text;
				this.dirtydata = true;
			}
			// The cast needs an item to be selected. Load always selects one when the provider's
			// type is None or Dalradex.
			if (this.theProvider.Activation != (ServiceProvider.ActivationType)this.comboBoxActivation.SelectedItem) 
			{
				this.theProvider.Activation = (ServiceProvider.ActivationType)this.comboBoxActivation.SelectedItem;
				this.dirtydata = true;
			}
			if(this.newProvider)
			{
				// The shared file and its list are created on demand, so the first provider can be
				// added to an empty state.
				if(AppData.theServiceProvidersFile == null) AppData.theServiceProvidersFile = new ServiceProvidersFile();
				if(AppData.theServiceProvidersFile.ServiceProvidersList == null) AppData.theServiceProvidersFile.ServiceProvidersList = new System.Collections.Generic.List<ServiceProvider>();
				AppData.theServiceProvidersFile.ServiceProvidersList.Add(this.theProvider);
				this.dirtydata = true;
			}
			// Changes that touch only plans do not re-sort the provider list.
			if (this.dirtydata) AppData.theServiceProvidersFile.ServiceProvidersList.Sort(new ServiceProviderNameComparer());
			// Any change, even to plans alone, makes the caller see OK.
			this.DialogResult = (this.dirtydata || this.dirtyPlans) ? DialogResult.OK : DialogResult.Cancel;
		}

		private void menuItemNew_Click(object sender, System.EventArgs e)
		{
			FormEditPlan theForm = new FormEditPlan();
			// The plan form works on the same provider object, so its changes are made directly to
			// this provider's plans.
			theForm.theProvider = this.theProvider;
				
			DialogResult r = theForm.ShowDialog();
			// Any result but Cancel counts as a change; the list is rebuilt from the provider and
			// the plan form's plan is selected.
			if(r != DialogResult.Cancel)
			{
				LoadServPlans();
				this.comboBoxPlans.SelectedItem = theForm.thePlan;
				this.dirtyPlans = true;
			}
		}

		private void menuItemEdit_Click(object sender, System.EventArgs e)
		{
			if(this.theProvider.Plans == null || this.theProvider.Plans.Count == 0)
			{
				MessageBox.Show("There is no plan to edit.");
				return;
			}

			FormEditPlan theForm = new FormEditPlan();
			theForm.theProvider = this.theProvider;

			// Null if nothing is selected, since the as cast does not throw.
			theForm.thePlan = this.comboBoxPlans.SelectedItem as ServicePlan;

			DialogResult r = theForm.ShowDialog();
			// The list is rebuilt only when the plan itself was changed and confirmed.
			if(r == DialogResult.OK && theForm.dirtydata)
			{
				LoadServPlans();
				this.comboBoxPlans.SelectedItem = theForm.thePlan;
				this.dirtyPlans = true;
			}
			// Connection changes mark the plans dirty whatever result the plan form returned.
			this.dirtyPlans |= theForm.dirtyConnection;
		}

		private void menuItemRemove_Click(object sender, System.EventArgs e)
		{
			DialogResult r = MessageBox.Show("Are you sure you want to remove plan \"" + this.comboBoxPlans.Text + "\"?", "Remove Plan", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

			if (r== DialogResult.Yes)
			{
				// The plan is removed from the provider first; the combo entry goes next.
				this.theProvider.Plans.Remove((ServicePlan) this.comboBoxPlans.SelectedItem);
				int i = this.comboBoxPlans.SelectedIndex;
				this.comboBoxPlans.Items.Remove(this.comboBoxPlans.SelectedItem);
				// Keeps the same position, or moves to the new last item: removing index 2 of 3
				// selects index 1, and removing the only plan gives -1.
				if(i < this.comboBoxPlans.Items.Count)
					this.comboBoxPlans.SelectedIndex = i;
				else this.comboBoxPlans.SelectedIndex = this.comboBoxPlans.Items.Count-1;
				this.dirtyPlans = true;
				if(this.theProvider.Plans.Count == 0)
				{
					this.menuItemRemove.Enabled = false;
					this.menuItemEdit.Enabled = false;
				}
			}
		}

		private void menuItemHelp_Click(object sender, System.EventArgs e)
		{
			FormHelp theForm = new FormHelp();
			theForm.Bookmark = "#EditAProvider";
			theForm.ShowDialog();
			// Disposed as soon as the modal help closes, since ShowDialog does not dispose the
			// form.
			theForm.Dispose();
		}
	}
}
