/*
 * Streams a file to the device in 64-byte pieces through ebios.PalMonitor, advancing the progress
 * count once per piece; the base form calls Start once on load and turns its result into an OK or
 * Abort dialog result.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace EPservis
{
	/// <summary>
	/// Summary description for FormPrubehPalMonitor.
	/// </summary>
	public class FormPrubehPalMonitor : FormPrubehAbstract
	{
		private System.ComponentModel.Container components = null;
		private string fileName;

		public FormPrubehPalMonitor(string fileName,Ebios ebios,NacteneKonstanty nacKonst) : base(ebios,nacKonst)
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

			try
			{
				fs = new FileStream(fileName,FileMode.Open,FileAccess.Read);
				// One more than the number of full pieces, matching the loop: a 130-byte file
				// gives 130/64+1 = 3 and is sent as 64, 64 and 2 bytes at positions 0, 64 and 128;
				// a 128-byte file also gives 3, its last send having length 0.
				this.Rozsah=((int)fs.Length)/64+1;
				while(velPaketu==64)
				{
					velPaketu=(byte)fs.Read(data,0,64);
					if(!ebios.PalMonitor(pos,velPaketu,data))
						throw new System.Exception();
					pos+=64;
					AktualniStav++;
				}
				vysledek=true;
				return true;
			}
			catch
			{
				// Any failure, including the device call returning false, ends the transfer here
				// with an error box and a false result; the finally block still closes the file.
				MessageBox.Show(nacKonst.CHYBA_NAHRAVANI_MONITOR,nacKonst.CHYBA,MessageBoxButtons.OK,MessageBoxIcon.Error);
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
			// FormPrubehPalMonitor
			// 
			this.ClientSize = new System.Drawing.Size(372, 101);
			this.Name = "FormPrubehPalMonitor";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
