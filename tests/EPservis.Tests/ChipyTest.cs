/*
 * Exercises chip work on the unit that Jednotka opens on COM1: programming chips from files (the
 * tests write N.chp for chip N), erasing them, reading chip state and info, comparing chips with
 * files, spreading one long file over two chips, updating out-of-date chips and reading chips back
 * into files. Data comes from Jednotka.Soubor, whose seed makes the contents repeatable. Results
 * are checked both through Exbios return values and through the columns of the FormHlavni list
 * view. Where a window is needed, it is created after Jednotka so the two are disposed in reverse
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace EPservis.Tests
{
	/// <summary>
	/// Prace s chipy tak, jak je vola hlavni okno.
	/// </summary>
	public class ChipyTest
	{
		[Fact]
		public void SeznamStavuChipu()
		{
			using (Jednotka j = new Jednotka())
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				// Only chip 20 gets a file and is programmed. Chip 21 is only erased, so the list
				// shows one programmed row and one erased row.
				j.Soubor("20.chp", 3000, 20);
				Assert.True(j.exbios.ProgramujChipy(new byte[] { 20 }));
				Assert.True(j.exbios.SmazChipy(new byte[] { 21 }));
				// Controls[0] is taken as the chip list; its rows follow the order of the array
				// passed in, so row 0 is chip 20 and row 1 is chip 21.
				okno.ObnovSeznam(new byte[] { 20, 21 });
				System.Windows.Forms.ListView seznam = (System.Windows.Forms.ListView)okno.Controls[0];
				Assert.Equal(j.nac.STAV_CHIPU_DATA, seznam.Items[0].SubItems[Konstanty.POZICE_DATA].Text);
				Assert.Equal("20.chp", seznam.Items[0].SubItems[Konstanty.POZICE_SOUBOR].Text);
				// The date column holds the file's last write time in short date format.
				Assert.Equal(File.GetLastWriteTime("20.chp").ToShortDateString(), seznam.Items[0].SubItems[Konstanty.POZICE_DATUM_CHIP].Text);
				Assert.Equal("smazán", seznam.Items[1].SubItems[Konstanty.POZICE_DATA].Text);
				// An erased chip carries no info, so its date column stays empty.
				Assert.Equal("", seznam.Items[1].SubItems[Konstanty.POZICE_DATUM_CHIP].Text);
				Assert.Equal("8917", j.par.TypPameti);
			}
		}

		[Fact]
		public void MazaniKazdehoVybranehoChipu()
		{
			using (Jednotka j = new Jednotka())
			{
				j.Soubor("6.chp", 3000, 6);
				j.Soubor("7.chp", 3000, 7);
				// Both chips are programmed first, so that the erase afterwards shows every
				// selected chip is cleared and not only the first.
				Assert.True(j.exbios.ProgramujChipy(new byte[] { 6, 7 }));
				Assert.True(j.exbios.SmazChipy(new byte[] { 6, 7 }));
				foreach (byte chip in new byte[] { 6, 7 })
				{
					string stav;
					DateTime datum;
					int velikost;
					// An erased chip reports "smazán", and NactiInfoChip returns false because no
					// info remains on it.
					Assert.True(j.exbios.StavDataChip(chip, out stav, true));
					Assert.Equal("smazán", stav);
					Assert.False(j.exbios.NactiInfoChip(chip, out datum, out velikost));
				}
			}
		}

		[Fact]
		public void ProgramovaniAKontrolaProtiSouboru245()
		{
			using (Jednotka j = new Jednotka())
			{
				// Chip 8 is used on type 245 and chip 2 on type 236 (next test); both go through
				// the same helper.
				KontrolaPoZmeneBytu(j, 8);
			}
		}

		[Fact]
		public void ProgramovaniAKontrolaProtiSouboru236()
		{
			using (Jednotka j = new Jednotka(TypyJednotky.Typ_236))
			{
				KontrolaPoZmeneBytu(j, 2);
			}
		}

		/// <summary>
		/// Naprogramovany chip odpovida souboru; soubor s jednim zmenenym bytem uz ne.
		/// </summary>
		private static void KontrolaPoZmeneBytu(Jednotka j, byte chip)
		{
			// The chip number doubles as the file name and the random seed. 40000 bytes put the
			// changed offset 30001 inside the written data.
			byte[] data = j.Soubor(chip + ".chp", 40000, chip);
			Assert.True(j.exbios.ProgramujChipy(new byte[] { chip }));
			bool[] pole;
			// The out array holds one flag per chip passed, in the same order.
			Assert.True(j.exbios.KontrolaChipVsSoubor(new byte[] { chip }, out pole));
			Assert.True(pole[0]);
			// Flipping the lowest bit of a single byte in the file is enough to make the
			// comparison fail.
			data[30001] ^= 0x01;
			File.WriteAllBytes(chip + ".chp", data);
			Assert.True(j.exbios.KontrolaChipVsSoubor(new byte[] { chip }, out pole));
			Assert.False(pole[0]);
			// A failed comparison also clears the CRC flag that par.Chipy keeps for that chip.
			Assert.False(((Chip)j.par.Chipy[chip]).CRC);
			// Neither comparison may show a message box; a mismatch is reported only through the
			// flag array.
			Assert.Empty(j.zpravy);
		}

		/// <summary>
		/// Soubor o pul chipu delsi nez chip zabere dva chipy; datum v chipu je datum souboru.
		/// </summary>
		[Theory]
		[InlineData(TypyJednotky.Typ_245, 30, Konstanty.MAX_VEL_SOUBORU_245)]
		[InlineData(TypyJednotky.Typ_236, 8, Konstanty.MAX_VEL_SOUBORU_236)]
		public void DlouhySouborPresDvaChipy(TypyJednotky typ, byte prvni, int velikostChipu)
		{
			using (Jednotka j = new Jednotka(typ))
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				// The file is one and a half chip sizes long. If a chip held 1000 bytes, the file
				// would be 1500 bytes: 1000 in chip prvni and 500 in chip prvni + 1.
				byte[] data = j.Soubor("dlouhy.bin", velikostChipu * 3 / 2, prvni);
				File.SetLastWriteTime("dlouhy.bin", new DateTime(2020, 5, 6));
				okno.ProgramujDlouhySoubor(prvni, Path.Combine(j.adresar, "dlouhy.bin"));
				// Each chip used by the file appears as its own row, two in all.
				Assert.Equal(2, ((System.Windows.Forms.ListView)okno.Controls[0]).Items.Count);
				Assert.True(((Chip)j.par.Chipy[prvni]).CRC);
				Assert.True(((Chip)j.par.Chipy[prvni + 1]).CRC);
				// Chip 0 lies outside the written range and must stay without a valid CRC.
				Assert.False(((Chip)j.par.Chipy[0]).CRC);
				byte[] konec = null;
				// Byte velikostChipu of the file must be the first byte of the second chip, which
				// shows that the split falls exactly at one chip size.
				Assert.True(j.exbios.CtiChip(prvni + 1, 0, 16, ref konec, true));
				Assert.Equal(data[velikostChipu], konec[0]);
				DateTime datum;
				int velikost;
				// The info on the first chip carries the file's last write date.
				Assert.True(j.exbios.NactiInfoChip(prvni, out datum, out velikost));
				Assert.Equal(new DateTime(2020, 5, 6), datum);
			}
		}

		[Fact]
		public void AktualizaceNeaktualnichChipu()
		{
			using (Jednotka j = new Jednotka())
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				j.Soubor("10.chp", 5000, 10);
				j.Soubor("11.chp", 5000, 11);
				Assert.True(j.exbios.ProgramujChipy(new byte[] { 10, 11 }));
				// Rewriting 11.chp with another seed makes that file differ from its chip, while
				// 10.chp still matches.
				j.Soubor("11.chp", 5000, 111);
				List<byte> chybne;
				string text;
				// Only chip 11, whose file was rewritten, is listed as out of date.
				Assert.True(j.exbios.NajdiNeaktualniChipy(new byte[] { 10, 11 }, new DateTime[] { DateTime.Today, DateTime.Today }, out chybne, out text));
				Assert.Equal(new byte[] { 11 }, chybne.ToArray());
				// AktualizujChipy brings the listed chips up to date, after which the same search
				// finds none.
				okno.AktualizujChipy(new byte[] { 10, 11 });
				Assert.True(j.exbios.NajdiNeaktualniChipy(new byte[] { 10, 11 }, new DateTime[] { DateTime.Today, DateTime.Today }, out chybne, out text));
				Assert.Empty(chybne);
			}
		}

		[Fact]
		public void ZapisJenInformaciOChipu()
		{
			using (Jednotka j = new Jednotka())
			{
				j.Soubor("12.chp", 1234, 12);
				File.SetLastWriteTime("12.chp", new DateTime(2021, 3, 4));
				// Only the info is written. The date and size come from the file, as the read-back
				// (1234 bytes and the set date) shows.
				Assert.True(j.exbios.ZapisOnlyInfoChip(new byte[] { 12 }));
				DateTime datum;
				int velikost;
				Assert.True(j.exbios.NactiInfoChip(12, out datum, out velikost));
				Assert.Equal(new DateTime(2021, 3, 4), datum);
				Assert.Equal(1234, velikost);
			}
		}

		[Fact]
		public void NacteniChipuDoSouboru()
		{
			using (Jednotka j = new Jednotka())
			{
				byte[] data = j.Soubor("14.chp", 20000, 14);
				Assert.True(j.exbios.ProgramujChipy(new byte[] { 14 }));
				string cil = Directory.CreateDirectory(Path.Combine(j.adresar, "cteni")).FullName;
				// ChipToFile writes each chip to N.chp in the target folder.
				Assert.True(j.exbios.ChipToFile(new byte[] { 14 }, cil));
				byte[] nacteno = File.ReadAllBytes(Path.Combine(cil, "14.chp"));
				// The read file always has the full chip size, not the 20000 bytes programmed;
				// only its first 20000 bytes must equal the data.
				Assert.Equal(Konstanty.MAX_VEL_SOUBORU_245, nacteno.Length);
				Assert.Equal(data, new ArraySegment<byte>(nacteno, 0, data.Length));
			}
		}
	}
}
