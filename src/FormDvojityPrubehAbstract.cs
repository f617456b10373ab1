using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EPservis
{
	/// <summary>
	/// Okno se dvema ukazateli prubehu: celkovy a prubezny. Prace (Start) bezi jednou pri
	/// nacteni okna; true zavre okno s OK, false s Abort.
	/// </summary>
	public abstract class FormDvojityPrubehAbstract : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelText;
		private System.Windows.Forms.ProgressBar progressBarCelkovy;
		private System.Windows.Forms.ProgressBar progressBarPrubezny;
		private System.Windows.Forms.Button buttonStorno;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private bool poprve = true;
		private bool konec = false;
		private bool beziStart = false;
		private bool uvolnitPoStartu = false;

		protected Ebios ebios;
		protected ParametryEpis parametryEpis;
		protected NacteneKonstanty nacKonst;

		public FormDvojityPrubehAbstract(Ebios ebios, ParametryEpis parametryEpis, NacteneKonstanty nac)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.ebios = ebios;
			this.parametryEpis = parametryEpis;
			this.nacKonst = nac;
		}

		public abstract bool Start();

		/// <summary>
		/// Clean up any resources being used. Uvolneni volane ze Start se odlozi, az okno
		/// dobehne, aby ShowDialog mohl skoncit a vratit DialogResult.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (beziStart)
			{
				uvolnitPoStartu = true;
				return;
			}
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
			this.progressBarCelkovy = new System.Windows.Forms.ProgressBar();
			this.progressBarPrubezny = new System.Windows.Forms.ProgressBar();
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
			// progressBarCelkovy
			// 
			this.progressBarCelkovy.Location = new System.Drawing.Point(8, 32);
			this.progressBarCelkovy.Name = "progressBarCelkovy";
			this.progressBarCelkovy.Size = new System.Drawing.Size(356, 20);
			this.progressBarCelkovy.TabIndex = 1;
			// 
			// progressBarPrubezny
			// 
			this.progressBarPrubezny.Location = new System.Drawing.Point(8, 60);
			this.progressBarPrubezny.Name = "progressBarPrubezny";
			this.progressBarPrubezny.Size = new System.Drawing.Size(356, 20);
			this.progressBarPrubezny.TabIndex = 2;
			// 
			// buttonStorno
			// 
			this.buttonStorno.Location = new System.Drawing.Point(148, 92);
			this.buttonStorno.Name = "buttonStorno";
			this.buttonStorno.Size = new System.Drawing.Size(75, 24);
			this.buttonStorno.TabIndex = 3;
			this.buttonStorno.Text = "Storno";
			this.buttonStorno.Click += new System.EventHandler(this.buttonStorno_Click);
			// 
			// FormDvojityPrubehAbstract
			// 
			this.ClientSize = new System.Drawing.Size(372, 128);
			this.ControlBox = false;
			this.Controls.Add(this.buttonStorno);
			this.Controls.Add(this.progressBarPrubezny);
			this.Controls.Add(this.progressBarCelkovy);
			this.Controls.Add(this.labelText);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormDvojityPrubehAbstract";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.FormDvojityPrubehAbstract_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void FormDvojityPrubehAbstract_Load(object sender, System.EventArgs e)
		{
			/*cyklus jde jen jednou*/
			if(poprve)
			{
				poprve=false;
				this.Show();
				beziStart = true;
				bool vysledek;
				try
				{
					vysledek = this.Start();
				}
				finally
				{
					beziStart = false;
				}
				if(vysledek) DialogResult=DialogResult.OK;
				else DialogResult=DialogResult.Abort;
				this.Close();
			}
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			if (uvolnitPoStartu)
				this.BeginInvoke(new MethodInvoker(this.Dispose));
		}

		private void buttonStorno_Click(object sender, System.EventArgs e)
		{
			konec = true;
		}

		private static void Nastav(ProgressBar ukazatel, int hodnota)
		{
			ukazatel.Value = Math.Max(ukazatel.Minimum, Math.Min(hodnota, ukazatel.Maximum));
		}

		public string ZobrazText
		{
			set
			{
				labelText.Text = value;
			}
		}

		public int RozsahCelkovy
		{
			get
			{
				return progressBarCelkovy.Maximum;
			}
			set
			{
				progressBarCelkovy.Maximum = value;
			}
		}

		public int RozsahPrubezny
		{
			get
			{
				return progressBarPrubezny.Maximum;
			}
			set
			{
				progressBarPrubezny.Maximum = value;
			}
		}

		public int AktualniStavCelkovy
		{
			get
			{
				return progressBarCelkovy.Value;
			}
			set
			{
				Nastav(progressBarCelkovy, value);
			}
		}

		public int AktualniStavPrubezny
		{
			get
			{
				return progressBarPrubezny.Value;
			}
			set
			{
				Nastav(progressBarPrubezny, value);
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
	}
}
