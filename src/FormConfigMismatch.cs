/*
 * Shows a message in a dialog and lets the user pick one of two configuration sources with radio
 * buttons, the first option preselected on load. The caller sets MessageText before showing the
 * form, and Load appends a resource prompt to it. Paint draws that text in the space left above
 * the two bottom-docked radio buttons. Fix copies the choice into UseCellStartSettings and closes
 * with DialogResult.Yes, and the cursor saved on load is put back when the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CellularDataSetup
{
	public class FormConfigMismatch : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.MainMenu mainMenu1;

		private System.Windows.Forms.RadioButton radioButtonUseCellStart;
		private System.Windows.Forms.RadioButton radioButtonUseCM;
		private System.Windows.Forms.MenuItem menuItemApply;

		// Fields
		public string MessageText; 
		private string fullText;
		/// <summary>
		/// Cursor in effect when the form loaded; Load switches to the default cursor and Closed
		/// restores this one.
		/// </summary>
		private Cursor oldCursor;
		/// <summary>
		/// Written only by the Fix item, so it keeps its default false if the dialog is closed any
		/// other way.
		/// </summary>
		public bool UseCellStartSettings;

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
			this.radioButtonUseCellStart = new System.Windows.Forms.RadioButton();
			this.radioButtonUseCM = new System.Windows.Forms.RadioButton();
			this.menuItemApply = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItemApply);
            // 
            // radioButtonUseCellStart
            //             
            this.radioButtonUseCellStart.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.radioButtonUseCellStart.Location = new System.Drawing.Point(0, 296);
			this.radioButtonUseCellStart.Name = "radioButtonUseCellStart";
			this.radioButtonUseCellStart.Size = new System.Drawing.Size(640, 40);
			this.radioButtonUseCellStart.TabIndex = 1;
			this.radioButtonUseCellStart.Text = "Use CellStart settings.";
            // 
            // radioButtonUseCM
            // 
            this.radioButtonUseCM.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.radioButtonUseCM.Location = new System.Drawing.Point(0, 336);
			this.radioButtonUseCM.Name = "radioButtonUseCM";
			this.radioButtonUseCM.Size = new System.Drawing.Size(640, 40);
			this.radioButtonUseCM.TabIndex = 2;
			this.radioButtonUseCM.Text = "Use connection manager settings.";
			// 
			// menuItemApply
			this.menuItemApply.Text = "Fix";
			this.menuItemApply.Click += new System.EventHandler(this.menuItemApply_Click);
			// 
			// FormConfigMismatch
            this.AutoScaleDimensions = new System.Drawing.SizeF(192F, 192F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(640, 376);
			this.Controls.Add(this.radioButtonUseCellStart);
			this.Controls.Add(this.radioButtonUseCM);
			this.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.Location = new System.Drawing.Point(0, 52);
			this.Menu = this.mainMenu1;
			this.Name = "FormConfigMismatch";
			this.Text = "Configuration Mismatch";
			this.Load += new System.EventHandler(this.FormConfigMismatch_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.FormConfigMismatch_Paint);
			this.Closed += new System.EventHandler(this.FormConfigMismatch_Closed);
			this.ResumeLayout(false);
		}
		#endregion

		public FormConfigMismatch()
		{
			InitializeComponent();
		}

		private void menuItemApply_Click(object sender, System.EventArgs e)
		{
			this.UseCellStartSettings = this.radioButtonUseCellStart.Checked;
			// Yes rather than OK marks that Fix was chosen; the caller should read
			// UseCellStartSettings only with this result.
			this.DialogResult = DialogResult.Yes;
			this.Close();
		}

		private void FormConfigMismatch_Load(object sender, System.EventArgs e)
		{
			oldCursor = Cursor.Current;
			Cursor.Current = Cursors.Default;
			this.radioButtonUseCellStart.Checked = true;
			
			// Paint draws nothing until this is set; a null MessageText concatenates as empty,
			// leaving just the leading space and the prompt.
			fullText = this.MessageText + " " + Properties.Resources.ClickFix;
		}

		private void FormConfigMismatch_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{				
			Graphics g = e.Graphics;

			if ( fullText != null ) 
			{				
				RectangleF rect = new RectangleF( ClientRectangle.X, ClientRectangle.Y, ClientRectangle.Width, ClientRectangle.Height );
				rect.X += 10;
				rect.Width -= 20;
                // The docked radio buttons fill the bottom, so the text area ends above them.
                rect.Height -= this.radioButtonUseCellStart.Height + this.radioButtonUseCM.Height;
				
				SizeF size = g.MeasureString( fullText, this.Font );
				
				// Estimated text height: wrapped line count plus two spare lines, times one line
				// height. With the designer sizes, a 620-wide rect and text measuring 1240 by 20
				// give (2 + 2) * 20 = 80.
				float numrows = ( size.Width/rect.Width + 2 ) * size.Height;
				float numrowsoff = 0;
				
				if ( numrows < rect.Height ) 
				{
					// Centres the estimate vertically: with 296 free pixels and an estimate of 80
					// the text starts 108 down; if it does not fit, it starts at the top.
					numrowsoff = ( rect.Height - numrows ) / 2;
				}
				
				rect.Height = rect.Height - numrowsoff;
				rect.Y = rect.Y + numrowsoff;
				
				Brush brush = new SolidBrush( Color.Black );
				g.DrawString( fullText, this.Font, brush, rect );
				brush.Dispose();
			}
		}

		private void FormConfigMismatch_Closed(object sender, System.EventArgs e)
		{
			Cursor.Current = oldCursor;
		}
	}
}
