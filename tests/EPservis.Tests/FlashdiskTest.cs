/*
 * Tests the flash disk kept in part C, chips 32 to 47. It covers uploading files, listing them
 * through FormHlavni.ZobrazFlashdisk, downloading them, what happens when the part fills up, and
 * how SouborFlashDisku orders a file's block chain. The unit tests first erase all sixteen part C
 * chips with SmazCastC, so earlier content cannot change where files land.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;

namespace EPservis.Tests
{
	/// <summary>
	/// Flashdisk: nahrani, seznam a stazeni souboru a retez bloku souboru.
	/// </summary>
	public class FlashdiskTest
	{
		[Fact]
		public void NahraniSeznamAStazeni()
		{
			using (Jednotka j = new Jednotka())
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				SmazCastC(j);
				byte[] prvni = j.Soubor("12.chp", 1500, 12);
				byte[] druhy = j.Soubor("34.chp", 601, 34);
				// Both files go to part C in one call, given as full paths.
				Assert.True(j.exbios.NahrajSouborFlashDisku(new string[] { Path.GetFullPath("12.chp"), Path.GetFullPath("34.chp") }, CastiFlashdisku.DiskC));

				// The returned list holds one entry per stored file and is passed straight to
				// NactiSouborFlashDisku for the download.
				ArrayList soubory = okno.ZobrazFlashdisk((int)CastiFlashdisku.DiskC);
				Assert.Equal(2, soubory.Count);
				string cil = Directory.CreateDirectory("stazeno").FullName;
				Assert.True(j.exbios.NactiSouborFlashDisku(soubory, cil));
				Assert.Equal(prvni, File.ReadAllBytes(Path.Combine(cil, "12.chp")));
				// Delka bloku se uklada ve slovech: lichy posledni byte se doplni na cele slovo.
				byte[] stazeny = File.ReadAllBytes(Path.Combine(cil, "34.chp"));
				// The 601-byte file comes back as 602 bytes: the odd length is rounded up to a
				// whole word.
				Assert.Equal(druhy.Length + 1, stazeny.Length);
				Assert.Equal(druhy, new ArraySegment<byte>(stazeny, 0, druhy.Length));
				Assert.Empty(j.zpravy);

				j.Soubor("abc.chp", 100, 1);
				// Uploading abc.chp fails with CHYBA_PRACE_SOUBOR, whereas 12.chp and 34.chp above
				// were accepted.
				Assert.False(j.exbios.NahrajSouborFlashDisku(new string[] { Path.GetFullPath("abc.chp") }, CastiFlashdisku.DiskC));
				Assert.Contains(j.nac.CHYBA + "|" + j.nac.CHYBA_PRACE_SOUBOR, j.zpravy);
			}
		}

		[Fact]
		public void PosledniChipCastiAZaplneni()
		{
			using (Jednotka j = new Jednotka())
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				SmazCastC(j);
				// Nabidky chipu 32 az 46 jsou cele obsazene, volny je jen posledni chip casti C.
				byte[] obsazeno = new byte[510];
				// The loop bound 47 leaves out the last chip of part C, so the next upload can
				// only use chip 47.
				for (byte chip = 32; chip < 47; chip++) Assert.True(j.exbios.WriteMem(chip, 1, 510, obsazeno));
				byte[] data = j.Soubor("5.chp", 1200, 5);
				Assert.True(j.exbios.NahrajSouborFlashDisku(new string[] { Path.GetFullPath("5.chp") }, CastiFlashdisku.DiskC));

				// This marks the rest of chip 47 as occupied, 504 bytes from offset 4. The second
				// upload's return value is not checked, only the full-disk message.
				Assert.True(j.exbios.WriteMem(47, 4, 504, obsazeno));
				j.Soubor("6.chp", 100, 6);
				j.exbios.NahrajSouborFlashDisku(new string[] { Path.GetFullPath("6.chp") }, CastiFlashdisku.DiskC);
				Assert.Contains(j.zpravy, z => z.EndsWith("Flashdisk je již zaplněn. Nelze dál nahrávat."));

				ArrayList soubory = okno.ZobrazFlashdisk((int)CastiFlashdisku.DiskC);
				// Only the first file is listed, so the refused upload left no entry behind.
				Assert.Single(soubory);
				string cil = Directory.CreateDirectory("stazeno").FullName;
				Assert.True(j.exbios.NactiSouborFlashDisku(soubory, cil));
				Assert.Equal(data, File.ReadAllBytes(Path.Combine(cil, "5.chp")));
			}
		}

		[Fact]
		public void RetezBlokuSChybejicimClankem()
		{
			SouborFlashDisku soubor = new SouborFlashDisku(7);
			// Blocks are added out of order. 0xffff as predecessor marks the head, so SeradPrvky
			// puts block 0 first and block 1 second.
			soubor.PridejBlok(Blok(1, 0, 2));
			soubor.PridejBlok(Blok(0, 0xffff, 1));
			Assert.True(soubor.SeradPrvky());
			Assert.Equal(1, soubor.BlokySouboru[1].LogJmeno);

			soubor = new SouborFlashDisku(7);
			soubor.PridejBlok(Blok(0, 0xffff, 1));
			// Block 2 refers back to block 1, which is absent, so the chain has a gap and
			// SeradPrvky returns false.
			soubor.PridejBlok(Blok(2, 1, 0xffff));
			Assert.False(soubor.SeradPrvky());
		}

		private static void SmazCastC(Jednotka j)
		{
			// Part C is chips 32 to 47, sixteen in all.
			byte[] chipyC = new byte[16];
			for (int i = 0; i < 16; i++) chipyC[i] = (byte)(32 + i);
			Assert.True(j.exbios.SmazChipy(chipyC));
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
