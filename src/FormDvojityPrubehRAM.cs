/*
 * Writes a file into each selected RAM chip block by block and reads every block back to compare
 * it. The base form runs Start once from its Shown handler, and the result closes the window with
 * OK or Abort. The overall bar advances once per chip and the running bar once per block. The
 * first mismatch, or a cancel, ends the whole run.
 */
namespace EPservis
{
	using System;
	using System.IO;
	using System.Windows.Forms;

	/// <summary>
	/// Zapise soubor do kazdeho vybraneho chipu RAM a precte ho zpet. Celkovy prubeh pocita
	/// chipy, prubezny bloky souboru.
	/// </summary>
	public class FormDvojityPrubehRAM : FormDvojityPrubehAbstract
	{
		private const int VELIKOST_BLOKU = 1024;

		private byte[] chipy;
		private string soubor;

		public FormDvojityPrubehRAM(byte[] chipy, string soubor, Ebios ebios, ParametryEpis parametryEpis, NacteneKonstanty nac)
			: base(ebios, parametryEpis, nac)
		{
			this.chipy = chipy;
			this.soubor = soubor;
			this.Text = nac.TEST_PAMETI_RAM;
		}

		public override bool Start()
		{
			byte[] data;
			try
			{
				data = File.ReadAllBytes(soubor);
			}
			catch
			{
				MessageBox.Show(nacKonst.CHYBA_OTEVRENI_SOUBOR + soubor + nacKonst.CHYBA_OTEVRENI_SOUBOR_END, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			RozsahCelkovy = chipy.Length;
			// Block count rounds up: a 2500-byte file gives (2500 + 1023) / 1024 = 3 blocks, and
			// the last one holds 452 bytes.
			RozsahPrubezny = (data.Length + VELIKOST_BLOKU - 1) / VELIKOST_BLOKU;
			byte[] blok = new byte[VELIKOST_BLOKU];
			byte[] nacteno = null;
			for (int j = 0; j < chipy.Length; j++)
			{
				ZobrazText = nacKonst.TEST_PAMETI_RAM + " - " + nacKonst.CISLO_CHIPU + ": " + chipy[j].ToString();
				AktualniStavPrubezny = 0;
				// Bloky jako ProgChip245: 1024 bytu, offset po 512 slovech.
				for (int pozice = 0; pozice < data.Length; pozice += VELIKOST_BLOKU)
				{
					int pocet = Math.Min(VELIKOST_BLOKU, data.Length - pozice);
					// offs counts 16-bit words, so the block starting at byte 2048 goes to offset
					// 1024.
					int offs = pozice / 2;
					Array.Copy(data, pozice, blok, 0, pocet);
					bool shoda = ebios.WriteMem(chipy[j], offs, pocet, blok) && ebios.ReadMem(chipy[j], offs, pocet, ref nacteno);
					// Only the first pocet bytes are compared, so bytes that a longer earlier
					// block left in blok past that point are ignored.
					for (int i = 0; shoda && i < pocet; i++)
					{
						if (nacteno[i] != blok[i]) shoda = false;
					}
					if (!shoda)
					{
						MessageBox.Show(nacKonst.CHYBA_TESTU + " " + nacKonst.CISLO_CHIPU + ": " + chipy[j].ToString(), nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}
					AktualniStavPrubezny++;
				}
				AktualniStavCelkovy++;
				// Cancel is checked only between chips, so a chip that has started is finished
				// first.
				if (Konec)
				{
					MessageBox.Show(nacKonst.ZRUSENO_UZIVATELEM, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}
			}
			return true;
		}
	}
}
