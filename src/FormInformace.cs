/*
 * Shows an "Informace" dialog with read-only text: fixed contact lines, the version string passed
 * in and the supported unit versions.
 */
namespace EPservis
{
	using System;
	using System.Windows.Forms;

	public class FormInformace : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.RichTextBox richTextBox1;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The text is built by appending lines separated by "\n"; the version follows a blank
		/// line, and the supported versions follow two newlines.
		/// </summary>
		public FormInformace(DateTime dateTime, string verze)
		{
			InitializeComponent();
			this.richTextBox1.Text = "Vzorova Firma" + "\n";
			this.richTextBox1.Text += "Ing. Jan Novak"+ "\n";
			this.richTextBox1.Text += "Ukazkova 1" + "\n";
			this.richTextBox1.Text += "000 00 Mesto" + "\n";
			this.richTextBox1.Text += "info@vyrobce.example" + "\n";
			this.richTextBox1.Text += "www.vyrobce.example" + "\n";

			this.richTextBox1.Text += "\n"+ "Verze: " + verze;
			this.richTextBox1.Text += "\n\n"+ "Podporované veze jednotek EPIS: 2.36, 2.45";
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	
		private void InitializeComponent()
		{
			this.buttonOK = new System.Windows.Forms.Button();
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(56, 176);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 23);
			this.buttonOK.TabIndex = 0;
			this.buttonOK.Text = "OK";
			// 
			// richTextBox1
			// 
			this.richTextBox1.BackColor = System.Drawing.SystemColors.Window;
			this.richTextBox1.Location = new System.Drawing.Point(8, 8);
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			this.richTextBox1.Size = new System.Drawing.Size(184, 152);
			this.richTextBox1.TabIndex = 1;
			this.richTextBox1.Text = "";
			// 
			// FormInformace
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(202, 216);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.richTextBox1,
																		  this.buttonOK});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormInformace";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Informace";
			this.ResumeLayout(false);

		}
	}
}
