/*
 * Copies the contents of a unit's memory into .chp files on disk. SouborFlashDisku collects the
 * blocks of one flash-disk file and uses SeradPrvky to put them in chain order by their
 * predecessor and successor links. FormDvojityPrubehSoubory then reads each block of each such
 * file and writes the data to a .chp file named after the file. FormDvojityPrubehNacistChipy
 * instead dumps whole chips in fixed-size reads. Both forms report progress through inherited
 * overall and per-item counters, and reset the per-item counter after each file.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EPservis
{
	public class PomocEEPROMjednotka
	{
		private byte index;
		private object label;
		private object labelText;
		private bool zmena;
		
		public	PomocEEPROMjednotka(byte aindex, object alabel, object alabelText) 
		{
			index = aindex;
			label = alabel;
			zmena = false;
			labelText = alabelText;
		}
		public byte Index{ get { return index;}}
		public object	Label{ get { return label;}}
		public object LabelText{ get { return labelText;}}
		public bool Zmena{ get { return zmena;} set { zmena = value;} }
	}

	//----------------------------------------
	//trida implementujici soubor na flashdisku
	//----------------------------------------
	public class SouborFlashDisku
	{
		private ushort jmeno;
		/// <summary>
		/// Holds NactenyBlok objects in the order they were added, until a successful SeradPrvky
		/// replaces the list with the chained order.
		/// </summary>
		private System.Collections.ArrayList		bloky = new System.Collections.ArrayList();

		public SouborFlashDisku(ushort jmenoBloku)
		{
			jmeno = jmenoBloku;
		}
		public void PridejBlok(NactenyBlok blok)
		{
			bloky.Add(blok);
		}
/// <summary>
/// Seřadí prvky vytvoří soubor
/// </summary>
		public bool SeradPrvky()
		{
			// Any exception, such as no block having predecessor 0xFFFF or a successor that is
			// never found, makes this return false. Blocks already removed from bloky by then are
			// not put back.
			try
			{
				System.Collections.ArrayList temparray = new System.Collections.ArrayList(bloky.Count);
				int index = 0;
				// Example: A (predecessor 0xFFFF, successor 5), B (name 5, successor 9), C (name
				// 9, successor 0xFFFF). The chain becomes A, B, C, and the loop breaks at C.
				// Blocks the chain never reaches are dropped.
				int maxpos = bloky.Count-1;
				//najdu prvni prvek
				while(((NactenyBlok)bloky[index]).Predchazejici != 0xffff)	// 1.pos = kde predchazejici je 0xFFFF
					index++;
				temparray.Add(bloky[index]);
				bloky.RemoveAt(index);
				for(int i=0; i<maxpos; i++)
				{
					index = 0;
					// Each step searches the remaining blocks linearly.
					while(((NactenyBlok)bloky[index]).LogJmeno != ((NactenyBlok)temparray[i]).Nasledujici)
						index++;
					temparray.Add(bloky[index]);
					bloky.RemoveAt(index);
					if(((NactenyBlok)temparray[temparray.Count-1]).Nasledujici == 0xffff)
						break;
				}
				bloky = temparray;
				return true;
			}
			catch
			{ return false; }
		}
		public int	VelikostSouboru
		{
			get 
			{
				int	velikost = 0;
				foreach(NactenyBlok blok in bloky)
					velikost += blok.Delka;
				return velikost;
			}
		}
		public NactenyBlok[] BlokySouboru
		{
			get
			{
				// A new array is built on every access.
				NactenyBlok[]  pole = new NactenyBlok[ bloky.Count];
				for(int i = 0; i< bloky.Count; i++)
					pole[i] = (NactenyBlok)bloky[i];
				return pole;
			}
		}
		public ushort JmenoSouboru
		{ get { return jmeno; } }
		public int PocetBloku
		{ get { return bloky.Count; } }
	}

	public class ParametryAplikace
	{
		private bool konecAplikace = false;

		
		public ParametryAplikace()
		{
		}
		public bool KonecAplikace
		{
			get {return konecAplikace;}
			set {konecAplikace = value;}
		}
	}

	//------------------------------------------------
	//form stahujici obsah jednotky
	//------------------------------------------------
	public class FormDvojityPrubehNacistChipy : FormDvojityPrubehAbstract
	{
		private byte[] chipy;
		private string				cesta;
		
		public FormDvojityPrubehNacistChipy(byte[]	chipy, ParametryEpis	parametryEpis, Ebios ebios, string cesta, NacteneKonstanty nac)
			:base(ebios, parametryEpis, nac)
		{ this.chipy = chipy;	this.cesta = cesta; }

		public override bool	Start()
		{
			FileStream	soubor = null;
			try
			{
				// The overall range is one step per chip.
				RozsahCelkovy = chipy.Length;
				for(int j=0; j<chipy.Length; j++)
				{
					// One file per chip, named by the chip number with the .chp extension; an
					// existing file of that name is truncated.
					soubor = new FileStream(cesta+"\\"+chipy[j].ToString()+".chp", System.IO.FileMode.Create);

					ZobrazText = nacKonst.NACTENI_CHIPU_DO_SOUBORU + chipy[j].ToString() + nacKonst.NACTENI_CHIPU_DO_SOUBORU_END;
					byte[] data  = new byte[1024];
					int adresa = 0;

					if((parametryEpis.TypJednotky == TypyJednotky.Typ_245) || (parametryEpis.TypJednotky == TypyJednotky.Typ_Sloup) || (parametryEpis.TypJednotky == TypyJednotky.Typ_Sloupek))
					{
						// Each of the 128 reads asks for 1024 bytes, and the address advances by
						// 512 per read.
						RozsahPrubezny = 128;
						for(int i=0; i<128; i++)
						{
							// Konec is checked before every read. When it is set, the method
							// returns true with the current file partly written.
							if(Konec) return true;
							AktualniStavPrubezny++;

							if(ebios.CtiChip(chipy[j], adresa, 1024 , ref data) == false)
								return false;

							adresa += 512;
							soubor.Write(data, 0, 1024);
						}
					}
					else
					{
						// Type 236 is read as 32 blocks of 8192 bytes, 256 KiB per chip.
						RozsahPrubezny = 32;
						for(int i=0; i<32; i++)
						{
							if(Konec) return true;
							AktualniStavPrubezny++;

							// Write throws unless data holds at least 8192 bytes after this call,
							// and that exception reaches the catch below.
							if(ebios.CtiChip(chipy[j], adresa, 8192 , ref data) == false)
								return false;

							adresa += 8192;
							soubor.Write(data, 0, 8192);
						}
					}
					soubor.Close();
					AktualniStavCelkovy++;
					AktualniStavPrubezny = 0;
				}
			}
			catch
			{
				// Every exception in the loop gets the same new-file error message.
				MessageBox.Show(nacKonst.CHYBA_NOVY_SOUBOR, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			finally
			{
				// Runs on success, failure and cancel alike. It disposes the form and closes the
				// last open stream.
				base.Dispose();
				if(soubor != null)
					soubor.Close();
			}
			return true;
		}
	}

	//------------------------------------------------
	//form stahujici soubory z flashdisku jednotky
	//------------------------------------------------
	public class FormDvojityPrubehSoubory : FormDvojityPrubehAbstract
	{
		System.Collections.ArrayList		soubory;
		string				cesta;

		public FormDvojityPrubehSoubory(System.Collections.ArrayList soubory, string cesta, Ebios ebios,
			ParametryEpis parametryEpis, NacteneKonstanty nac) 
			: base(ebios, parametryEpis, nac)
		{
			this.soubory = soubory;
			this.cesta = cesta;
		}

		public override bool	Start()
		{
			RozsahCelkovy = soubory.Count;
			bool	ok = true;
			for(int i=0; i<soubory.Count; i++)
			{
				ZobrazText = nacKonst.FLASHDISK_NACITANI_CELEHO_SOUBORU + ((SouborFlashDisku)soubory[i]).JmenoSouboru.ToString();
				// Because of &=, a failed file does not stop the others, and the result is false
				// if any file failed.
				ok &= NactiSouborFlashDisku(((SouborFlashDisku)soubory[i]), cesta);
				AktualniStavCelkovy++;
				AktualniStavPrubezny = 0;
			}
			return ok;
		}

		public bool	NactiSouborFlashDisku(SouborFlashDisku  soubor, string cesta)
		{
			RozsahPrubezny = soubor.PocetBloku;
			bool	ok = true;
			// An existing file with this name is overwritten.
			cesta = cesta + "\\" + soubor.JmenoSouboru.ToString() + ".chp";
			using(BinaryWriter sw = new BinaryWriter( File.Open(cesta, System.IO.FileMode.Create)))
			{
				try
				{
					for(int i=0; i < soubor.PocetBloku; i++)
					{
						byte[]	pole = new byte[ soubor.BlokySouboru[i].Delka <<1];
						// Data is read from 6 past the block address. A failed read ends the file
						// there, and the result is false.
						ok = ebios.ReadMem( soubor.BlokySouboru[i].CisloChipu, soubor.BlokySouboru[i].AdresaBloku + 6, soubor.BlokySouboru[i].Delka<<1, ref pole);
						if(!ok) break;
						// Swaps each adjacent pair of bytes, which reverses the byte order of
						// every 16-bit word. The length is always even because of <<1.
						for(int l=0; l < pole.Length; l++)
						{
							byte  vymena = pole[l];
							pole[l] = pole[++l];
							pole[l] = vymena;
						}
						sw.Write(pole);

						AktualniStavPrubezny++;
					}
				}
				catch(System.IO.IOException e)
				{
					// Only IOException is caught here. Any other exception leaves Start, and the
					// using block still closes the writer.
					System.Windows.Forms.MessageBox.Show(e.Message);
					ok = false;
				}
			}
			return ok;
		}

	}
}
