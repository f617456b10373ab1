using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EPservis
{
	/// <summary>
	/// Smaze zadane chipy a jejich informace v EEPROM, jeden po druhem.
	/// </summary>
	public class FormPrubehChipy : FormPrubehAbstract
	{
		private System.ComponentModel.Container components = null;
		private byte[] chipy;

		public FormPrubehChipy(byte[] chipy,Ebios ebios,NacteneKonstanty nacKonst) : base(ebios,nacKonst)
		{
			InitializeComponent();
			this.chipy=chipy;
			this.Text=nacKonst.HLAVICKA_MAZANI_CHIPU;
		}

		public override bool Start()
		{
			this.Rozsah=chipy.Length;
			for(int i=0;i<chipy.Length;i++)
			{
				this.ZobrazText=nacKonst.MAZANI+chipy[i].ToString()+nacKonst.CHIP_END;
				if(!ebios.SmazChip(chipy[i]) || !ebios.SmazInfoChip(chipy[i]))
				{
					MessageBox.Show(nacKonst.CHYBA_MAZANI_CHIPU+chipy[i].ToString(),nacKonst.CHYBA,MessageBoxButtons.OK,MessageBoxIcon.Error);
					return false;
				}
				AktualniStav++;
				if(Konec)
				{
					MessageBox.Show(nacKonst.ZRUSENO_UZIVATELEM,nacKonst.INFORMACE,MessageBoxButtons.OK,MessageBoxIcon.Information);
					return false;
				}
			}
			return true;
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
			this.SuspendLayout();
			// 
			// FormPrubehChipy
			// 
			this.ClientSize = new System.Drawing.Size(372, 101);
			this.Name = "FormPrubehChipy";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
