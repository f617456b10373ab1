using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EPservis
{
	/// <summary>
	/// Okno s prubehem jedne akce: text nad ukazatelem, ukazatel a tlacitko pro zruseni.
	/// </summary>
	public class FormPrubeh : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.ProgressBar progressBar1;
		protected System.Windows.Forms.Button buttonStorno;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private bool konec = false;

		public FormPrubeh()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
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
			this.labelText = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.buttonStorno = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelText
			// 
			this.labelText.Location = new System.Drawing.Point(8, 8);
			this.labelText.Name = "labelText";
			this.labelText.Size = new System.Drawing.Size(356, 20);
			this.labelText.TabIndex = 0;
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(8, 32);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(356, 20);
			this.progressBar1.TabIndex = 1;
			// 
			// buttonStorno
			// 
			this.buttonStorno.Location = new System.Drawing.Point(148, 64);
			this.buttonStorno.Name = "buttonStorno";
			this.buttonStorno.Size = new System.Drawing.Size(75, 24);
			this.buttonStorno.TabIndex = 2;
			this.buttonStorno.Text = "Storno";
			this.buttonStorno.Click += new System.EventHandler(this.buttonStorno_Click);
			// 
			// FormPrubeh
			// 
			this.ClientSize = new System.Drawing.Size(372, 100);
			this.ControlBox = false;
			this.Controls.Add(this.buttonStorno);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.labelText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormPrubeh";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonStorno_Click(object sender, System.EventArgs e)
		{
			konec = true;
		}

		public string ZobrazText
		{
			set
			{
				labelText.Text = value;
			}
		}

		public int Rozsah
		{
			get
			{
				return progressBar1.Maximum;
			}
			set
			{
				progressBar1.Maximum = value;
			}
		}

		/// <summary>
		/// Hodnotu nad Rozsah ukazatel zastavi na Rozsah. Okno obsluhuje Linka pri kazdem cteni,
		/// takze stisk Storno se projevi i behem prace.
		/// </summary>
		public int AktualniStav
		{
			get
			{
				return progressBar1.Value;
			}
			set
			{
				progressBar1.Value = Math.Max(progressBar1.Minimum, Math.Min(value, progressBar1.Maximum));
			}
		}

		/// <summary>
		/// True, jakmile uzivatel stiskl Storno.
		/// </summary>
		public bool Konec
		{
			get
			{
				return konec;
			}
		}

		public bool AktivniTlacitko
		{
			set
			{
				buttonStorno.Enabled = value;
			}
		}
	}
}
