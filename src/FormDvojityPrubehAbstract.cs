using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EPservis
{
	/// <summary>
	/// Okno se dvema ukazateli prubehu: celkovy (ukazatel FormPrubeh) a prubezny. Prace (Start)
	/// bezi jednou, az je okno zobrazene; true zavre okno s OK, false s Abort.
	/// </summary>
	public abstract class FormDvojityPrubehAbstract : FormPrubeh
	{
		private System.Windows.Forms.ProgressBar progressBarPrubezny;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private bool poprve = true;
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
			this.progressBarPrubezny = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// buttonStorno
			// 
			this.buttonStorno.Location = new System.Drawing.Point(148, 92);
			// 
			// progressBarPrubezny
			// 
			this.progressBarPrubezny.Location = new System.Drawing.Point(8, 60);
			this.progressBarPrubezny.Name = "progressBarPrubezny";
			this.progressBarPrubezny.Size = new System.Drawing.Size(356, 20);
			this.progressBarPrubezny.TabIndex = 3;
			// 
			// FormDvojityPrubehAbstract
			// 
			this.ClientSize = new System.Drawing.Size(372, 128);
			this.Controls.Add(this.progressBarPrubezny);
			this.Name = "FormDvojityPrubehAbstract";
			this.Shown += new System.EventHandler(this.FormDvojityPrubehAbstract_Shown);
			this.ResumeLayout(false);

		}
		#endregion

		private void FormDvojityPrubehAbstract_Shown(object sender, System.EventArgs e)
		{
			/*cyklus jde jen jednou*/
			if(poprve)
			{
				poprve=false;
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

		public int RozsahCelkovy
		{
			get
			{
				return Rozsah;
			}
			set
			{
				Rozsah = value;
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
				return AktualniStav;
			}
			set
			{
				AktualniStav = value;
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
				progressBarPrubezny.Value = Math.Max(progressBarPrubezny.Minimum, Math.Min(value, progressBarPrubezny.Maximum));
			}
		}
	}
}
