using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace EPservis
{
	/// <summary>
	/// Precte monitor z jednotky po 64 bytech a porovna ho se souborem.
	/// </summary>
	public class FormPrubehKontrolaMonitoru : FormPrubehAbstract
	{
		private System.ComponentModel.Container components = null;
		private string fileName;

		public FormPrubehKontrolaMonitoru(string fileName,Ebios ebios,NacteneKonstanty nacKonst) : base(ebios,nacKonst)
		{
			InitializeComponent();
			this.fileName=fileName;
		}

		public override bool Start()
		{
			FileStream fs=null;
			int pos=0;
			byte velPaketu=64;
			byte[] data=new byte[64];
			byte[] nacteno;

			try
			{
				fs = new FileStream(fileName,FileMode.Open,FileAccess.Read);
				this.Rozsah=((int)fs.Length)/64+1;
				vysledek=true;
				// Same steps as FormPrubehPalMonitor, so the blocks are read where they were written.
				while(velPaketu==64)
				{
					velPaketu=(byte)fs.Read(data,0,64);
					if(!ebios.CtiMonitor(pos,velPaketu,out nacteno))
						throw new System.Exception();
					for(int i=0;i<velPaketu;i++)
					{
						if(data[i]!=nacteno[i]) vysledek=false;
					}
					pos+=64;
					AktualniStav++;
				}
				return true;
			}
			catch
			{
				MessageBox.Show(nacKonst.CHYBA_POROVNAVANI_MONITOR,nacKonst.CHYBA,MessageBoxButtons.OK,MessageBoxIcon.Error);
				vysledek=false;
				return false;
			}
			finally
			{
				if(fs!=null) fs.Close();
			}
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
			// FormPrubehKontrolaMonitoru
			// 
			this.ClientSize = new System.Drawing.Size(372, 101);
			this.Name = "FormPrubehKontrolaMonitoru";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
