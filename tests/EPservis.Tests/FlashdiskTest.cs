using System;
using System.Collections;
using System.IO;
using Xunit;

namespace EPservis.Tests
{
	/// <summary>
	/// Flashdisk: nahrani, seznam a stazeni souboru (uloha 19) a retez bloku souboru.
	/// </summary>
	public class FlashdiskTest
	{
		[Fact]
		public void NahraniSeznamAStazeni()
		{
			using (Jednotka j = new Jednotka())
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				byte[] chipyC = new byte[16];
				for (int i = 0; i < 16; i++) chipyC[i] = (byte)(32 + i);
				Assert.True(j.exbios.SmazChipy(chipyC));
				byte[] prvni = j.Soubor("12.chp", 1500, 12);
				byte[] druhy = j.Soubor("34.chp", 600, 34);
				Assert.True(j.exbios.NahrajSouborFlashDisku(new string[] { Path.GetFullPath("12.chp"), Path.GetFullPath("34.chp") }, CastiFlashdisku.DiskC));

				ArrayList soubory = okno.ZobrazFlashdisk((int)CastiFlashdisku.DiskC);
				Assert.Equal(2, soubory.Count);
				string cil = Directory.CreateDirectory("stazeno").FullName;
				Assert.True(j.exbios.NactiSouborFlashDisku(soubory, cil));
				Assert.Equal(prvni, File.ReadAllBytes(Path.Combine(cil, "12.chp")));
				Assert.Equal(druhy, File.ReadAllBytes(Path.Combine(cil, "34.chp")));
				Assert.Empty(j.zpravy);
			}
		}

		[Fact]
		public void RetezBlokuSChybejicimClankem()
		{
			SouborFlashDisku soubor = new SouborFlashDisku(7);
			soubor.PridejBlok(Blok(1, 0, 2));
			soubor.PridejBlok(Blok(0, 0xffff, 1));
			Assert.True(soubor.SeradPrvky());
			Assert.Equal(1, soubor.BlokySouboru[1].LogJmeno);

			soubor = new SouborFlashDisku(7);
			soubor.PridejBlok(Blok(0, 0xffff, 1));
			soubor.PridejBlok(Blok(2, 1, 0xffff));
			Assert.False(soubor.SeradPrvky());
		}

		private static NactenyBlok Blok(ushort jmeno, ushort predchazejici, ushort nasledujici)
		{
			NactenyBlok blok = new NactenyBlok();
			blok.LogJmeno = jmeno;
			blok.Predchazejici = predchazejici;
			blok.Nasledujici = nasledujici;
			return blok;
		}
	}
}
