/*
 * Lets the user pick a provider and one of its plans from the shared AppData list. The caller may
 * set CurProv, CurPlan and FilterCDMAProv before showing the form, and it reads the choice back
 * from NewProv and NewPlan. Load lists the providers, and selecting one refills the plan combo and
 * picks a plan. Closing confirms with OK unless Cancel was chosen.
 */
using System;
using System.Windows.Forms;

namespace CellularDataSetup
{
	public class FormSelectProv : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label labelProvider;
		private System.Windows.Forms.ComboBox comboBoxProviders;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxPlan;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private System.Windows.Forms.MenuItem menuItemHelp;
		private System.Windows.Forms.Label label2;
		// Fields

		public ServiceProvider CurProv;
		/// <summary>
		/// Preselected plan from the caller, used only until the user picks a plan.
		/// </summary>
		public ServicePlan CurPlan;
		
		/// <summary>
		/// Output: the provider selected in the combo box.
		/// </summary>
		public ServiceProvider NewProv;
		/// <summary>
		/// Output: the plan selected, kept up to date by the plan combo's change handler.
		/// </summary>
		public ServicePlan NewPlan;

		/// <summary>
		/// Must be set before the form loads, because the filter is applied only once.
		/// </summary>
		public bool FilterCDMAProv;
	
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
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.menuItemHelp = new System.Windows.Forms.MenuItem();
			this.labelProvider = new System.Windows.Forms.Label();
			this.comboBoxProviders = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.comboBoxPlan = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItemCancel);
			this.mainMenu1.MenuItems.Add(this.menuItemHelp);
			// 
			// menuItemCancel
			// 
			this.menuItemCancel.Text = "Cancel";
			this.menuItemCancel.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItemHelp
			this.menuItemHelp.Text = "Help";
			this.menuItemHelp.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// labelProvider
			this.labelProvider.Location = new System.Drawing.Point(19, 104);
			this.labelProvider.Name = "labelProvider";
			this.labelProvider.Size = new System.Drawing.Size(401, 40);
			this.labelProvider.Text = "Service Provider";
			// 
			// comboBoxProviders
			this.comboBoxProviders.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.comboBoxProviders.Location = new System.Drawing.Point(19, 147);
			this.comboBoxProviders.Name = "comboBoxProviders";
			this.comboBoxProviders.Size = new System.Drawing.Size(310, 51);
			this.comboBoxProviders.TabIndex = 2;
			this.comboBoxProviders.SelectedIndexChanged += new System.EventHandler(this.comboBoxProviders_SelectedIndexChanged);
			// 
			// label1
			this.label1.Location = new System.Drawing.Point(19, 215);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(310, 40);
			this.label1.Text = "Plan and Location";
			// 
			// comboBoxPlan
			this.comboBoxPlan.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
			this.comboBoxPlan.Location = new System.Drawing.Point(19, 258);
			this.comboBoxPlan.Name = "comboBoxPlan";
			this.comboBoxPlan.Size = new System.Drawing.Size(310, 51);
			this.comboBoxPlan.TabIndex = 4;
			this.comboBoxPlan.SelectedIndexChanged += new System.EventHandler(this.comboBoxPlan_SelectedIndexChanged);
			// 
			// label2
			this.label2.Dock = System.Windows.Forms.DockStyle.Top;
			this.label2.Location = new System.Drawing.Point(0, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(640, 82);
			this.label2.Text = "Select your service provider and plan from the lists and then select Ok to confirm" +
				" the selection.";
			// 
			// FormSelectProv
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(640, 376);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.comboBoxPlan);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxProviders);
			this.Controls.Add(this.labelProvider);
			this.Location = new System.Drawing.Point(0, 52);
			this.Menu = this.mainMenu1;
			this.Name = "FormSelectProv";
			this.Text = "Select Provider";
			this.Load += new System.EventHandler(this.FormSelectProv_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormSelectProv_Closing);
			this.ResumeLayout(false);
		}
		#endregion

		public FormSelectProv()
		{
			InitializeComponent();
		}

		private void FormSelectProv_Load(object sender, System.EventArgs e)
		{
			if(AppData.theServiceProvidersFile != null && AppData.theServiceProvidersFile.ServiceProvidersList != null)
			{
				foreach(ServiceProvider p in AppData.theServiceProvidersFile.ServiceProvidersList)
				{
					// Only providers with a plan are listed; with filtering on, only those whose
					// first plan is GSM.
					if (p.Plans != null && p.Plans.Count > 0 && (!FilterCDMAProv ||
						(p.Plans[0].GlobalMode == CalvenexPhoneExt.GLOBALMODE.GSM)))
						comboBoxProviders.Items.Add(p);
				}
				// Selecting here fires the provider change handler, which fills the plan list.
				if(this.CurProv != null) this.comboBoxProviders.SelectedItem = this.CurProv;
			}
		}

		private void comboBoxProviders_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.NewProv = (ServiceProvider) this.comboBoxProviders.SelectedItem;
			this.comboBoxPlan.Items.Clear();
			// No null check is needed, because Load lists only providers that have plans.
			foreach(ServicePlan p in this.NewProv.Plans)
			{
				comboBoxPlan.Items.Add(p);
			}
			// Plan choice order: the user's earlier pick if the new provider has it; otherwise,
			// before any pick, the caller's plan, or the first plan when no caller plan was given.
			// Switching providers after picking a plan the new provider lacks selects index 0,
			// which resets NewPlan to that provider's first plan.
			if(this.NewPlan == null)
			{
				if(this.CurPlan != null)
				{
					if(this.NewProv.Plans.Contains(this.CurPlan))
					{
						this.comboBoxPlan.SelectedItem = this.CurPlan;
					}
				}
				else this.comboBoxPlan.SelectedIndex = 0;
			}
			else
			{
				if(this.NewProv.Plans.Contains(this.NewPlan))
				{
					this.comboBoxPlan.SelectedItem = this.NewPlan;
				}
				else this.comboBoxPlan.SelectedIndex = 0;
			}
		}

		private void comboBoxPlan_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.NewPlan = (ServicePlan) this.comboBoxPlan.SelectedItem;
		}

		// Closing the window confirms the selection, as the handheld's ok did.
		private void FormSelectProv_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(this.DialogResult == DialogResult.None) this.DialogResult = DialogResult.OK;
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Set before Close so the Closing handler leaves it as Cancel instead of turning it
			// into OK.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			FormHelp theForm = new FormHelp();
			theForm.Bookmark = "#SelectProvider";
			theForm.ShowDialog();
			theForm.Dispose();
		}
	}
}
