/*
 * Programs a sequence of chips on the unit, one file per chip, and drives the base form's overall
 * and per-chip progress values. Start walks the chips in order; each chip's file stream is opened
 * and passed to NahrajChip, which sizes the per-chip progress range and then calls the ebios
 * programming and info-writing steps. A failure on one chip is shown and counted, and the loop
 * moves on to the next chip. The third failure in the whole run ends it with false.
 */
namespace EPservis
{
	using System;
	using System.IO;
	using System.Windows.Forms;

	public class FormDvojityPrubehChipy : FormDvojityPrubehAbstract
	{
		// cisla chipu, ktere se do jednotky zapisuji
		protected byte[] chipy;

		/// <summary>
		/// Parallel to chipy: entry i is the file for chipy[i], so both arrays must have the same
		/// length.
		/// </summary>
		protected string[] cestyKSouborum;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The default file for each chip is "&lt;number&gt;.chp", a relative path resolved against
		/// the current working directory.
		/// </summary>
		public FormDvojityPrubehChipy(byte[] chipy, Ebios ebios, ParametryEpis parametryEpis, NacteneKonstanty nac)
			: base(ebios,parametryEpis,nac)
		{			
			InitializeComponent();			
			this.chipy = chipy;

			cestyKSouborum = new string[chipy.Length];
			for (int i = 0; i < chipy.Length; i++)
			{
				cestyKSouborum[i] = chipy[i].ToString()+".chp";
			}		
		}

		public FormDvojityPrubehChipy(byte[] chipy, string[] cestyKSouborum, Ebios ebios, ParametryEpis parametryEpis, NacteneKonstanty nac)
			: base(ebios,parametryEpis,nac)
		{			
			InitializeComponent();	
			this.cestyKSouborum = cestyKSouborum;
			this.chipy = chipy;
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

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// FormDvojityPrubehChipy
			// 
			this.Name = "FormDvojityPrubehChipy";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// An empty list returns true before the try, so the form is not disposed on that path.
		/// Every other exit, including a cancel through Konec, passes through the finally block,
		/// which disposes the form. pocetOpakovani counts failures across all chips, not per chip,
		/// and a failed chip is not retried.
		/// </summary>
		public override bool Start()
		{
			int pocetOpakovani=0;
			if(chipy.Length==0) return true;
			
			this.RozsahCelkovy = chipy.Length;
			try
			{
				for(int i=0;i<chipy.Length;i++)
				{
					this.ZobrazText = nacKonst.PROGRAMOVANI_CHIPU + chipy[i].ToString() + nacKonst.CHIP_END;
					try
					{	
						this.ProgramujChip(chipy[i], cestyKSouborum[i]);
					} 
					catch ( Exception ee)
					{
						System.Windows.Forms.MessageBox.Show(ee.Message, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
						pocetOpakovani +=1;
						//po tretim nezdarilem pokusu se program o programovani chipu vzdava
						if(pocetOpakovani>2)
						{
							throw(new Exception(nacKonst.CHYBA_PRACE_CHIPY));
						}
					}
					// Progress advances even when the chip failed.
					this.AktualniStavCelkovy +=1;
					if(Konec == true)
					{
						System.Windows.Forms.MessageBox.Show(nacKonst.ZRUSENO_UZIVATELEM,nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);

						return true;
					}
				}
				return true;
			} 
			catch (Exception ee) 
			{
				System.Windows.Forms.MessageBox.Show(ee.Message, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			finally
			{
				base.Dispose();
			}
		}

		/// <summary>
		/// File.Open throws if the file is missing; Start's inner catch counts that as one failure.
		/// </summary>
		private bool ProgramujChip(System.Byte chip)
		{
			Stream dataChipStream = File.Open(chip.ToString() +".chp", FileMode.Open);
			
		   return this.NahrajChip(dataChipStream, chip);
		}	

		private bool ProgramujChip(System.Byte chip, string cesta)
		{
			Stream dataChipStream = File.Open(cesta, FileMode.Open);
		
			return this.NahrajChip(dataChipStream, chip);
		}			

		private bool NahrajChip(Stream dataChipStream, System.Byte chip)
		{
			try
			{
				// Sets the progress range from the file size. A 100000-byte file gives 97 + 50,
				// plus 1, so 148. For Typ_236, a 1048576-byte file gives 128 + 1 = 129.
				if(parametryEpis.TypJednotky != TypyJednotky.Typ_236)
					//zatim necham takovy zustatek protoze mam pocit, ze se porad neco prenasi
					this.RozsahPrubezny = (int) (dataChipStream.Length/(1024))+50;//(pro typ 236 ne)
				else
					//primo treba 128 pro delku zapisu po 64 bitech
					this.RozsahPrubezny = (int) (dataChipStream.Length/(8192));

				this.RozsahPrubezny +=1;
			}
			catch
			{
				throw(new Exception(nacKonst.CHYBA_OTEVRENI_SOUBOR + chip.ToString()+".chp" + nacKonst.CHYBA_OTEVRENI_SOUBOR_END));
			}

			this.AktualniStavPrubezny=0;
					
			// ____________________________nahrani konfigurace chipu
			if(!this.ebios.ProgramujChip(chip, dataChipStream))
			{											
				dataChipStream.Close();
				throw(new Exception(nacKonst.CHYBA_PROGRAMOVANI_CHIPU + chip.ToString() + nacKonst.CHIP_END));
			}
			
			if(!this.ebios.ZapisInfoChip(chip, true, dataChipStream))
			{											
				dataChipStream.Close();
				throw(new Exception(nacKonst.CHYBA_ZAPISU_INFORMACI_O_CHIPU + chip.ToString()));
			}	

			dataChipStream.Close();
			return true;
			
		}
	}
}
