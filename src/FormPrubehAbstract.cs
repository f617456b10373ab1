using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EPservis
{
	/// <summary>
	/// Summary description for FormPrubehAbstract.
	/// </summary>
	public abstract class FormPrubehAbstract : FormPrubeh
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private bool poprve=true;
		protected Ebios ebios;
		protected bool vysledek;
		
		protected NacteneKonstanty nacKonst;

		/// <summary>
		/// Progress starts at zero before any subclass work.
		/// </summary>
		public FormPrubehAbstract(Ebios ebios,NacteneKonstanty nacKonst)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.nacKonst=nacKonst;
			this.ebios=ebios;
			AktualniStav=0;
		}

		/// <summary>
		/// Runs the whole job inside Load; true closes the window with OK, false with Abort.
		/// </summary>
		public abstract bool Start();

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
			this.SuspendLayout();
			// 
			// FormPrubehAbstract
			// 
			this.ClientSize = new System.Drawing.Size(372, 100);
			this.Name = "FormPrubehAbstract";
			this.Load += new System.EventHandler(this.FormPrubehAbstract_Load);
			this.ResumeLayout(false);

		}
		#endregion


		private void FormPrubehAbstract_Load(object sender, System.EventArgs e)
		{
			/*cyklus jde jen jednou*/
			if(poprve)
			{
				poprve=false;
				this.Load-=new System.EventHandler(this.FormPrubehAbstract_Load);//zajistí že se cyklus zavolá jen jednou
				// Shown first so the progress window is visible while Start works.
				this.Show();
				if(this.Start()) DialogResult=DialogResult.OK;
				else DialogResult=DialogResult.Abort;
				this.Close();
			}
		}
		/// <summary>
		/// FormPrubehPalMonitor sets this to the same value its Start returns.
		/// </summary>
		public bool Vysledek
		{
			get{return vysledek;}
			set{vysledek=value;}
		}

	}
}
