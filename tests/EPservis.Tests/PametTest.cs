/*
 * Covers EEPROM, digital potentiometers and the lower temperature limit through FormHlavni and
 * Exbios. It writes values from a text file with one decimal number per line, reads them back and
 * saves them, rejects a badly formatted file, and sets and reads the lower limit inside its
 * accepted range.
 */
using System;
using System.IO;
using Xunit;

namespace EPservis.Tests
{
	/// <summary>
	/// EEPROM, digitalni potenciometry a teplomer.
	/// </summary>
	public class PametTest
	{
		[Fact]
		public void EepromZeSouboruSKontrolnimSouctem()
		{
			using (Jednotka j = new Jednotka())
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				// There are 30 values, each from 0 to 255; the expected checksum is 1 plus the
				// first 26 of them.
				int[] hodnoty = new int[30];
				int soucet = 1;
				for (int i = 0; i < 30; i++)
				{
					hodnoty[i] = (i * 37 + 5) % 256;
					if (i < 26) soucet += hodnoty[i];
				}
				File.WriteAllLines(j.par.SouborEEPROM, Array.ConvertAll(hodnoty, h => h.ToString()));
				Assert.True(okno.ZapisEEPROM());
				int nizsi, vyssi;
				// The checksum is read back from EEPROM addresses 38 and 39 as the low and high
				// byte. For example, a sum of 3000 is stored as 184 and 11 (11 × 256 + 184).
				Assert.True(j.exbios.ReadEEPROM(38, out nizsi, true, true));
				Assert.True(j.exbios.ReadEEPROM(39, out vyssi, true, true));
				Assert.Equal(soucet, nizsi + 256 * vyssi);

				// Deleting the file shows that CtiEEPROM reads from the unit, and UlozHodnoty then
				// recreates the same 30 lines from par.eEPROM.
				File.Delete(j.par.SouborEEPROM);
				Assert.True(okno.CtiEEPROM());
				okno.UlozHodnoty(j.par.SouborEEPROM, j.par.eEPROM, j.nac.CHYBA_ULOZENI_EEPROM_DO_SOUBORU);
				Assert.Equal(Array.ConvertAll(hodnoty, h => h.ToString()), File.ReadAllLines(j.par.SouborEEPROM));
			}
		}

		[Fact]
		public void SouborHodnotSeSpatnymFormatem()
		{
			using (Jednotka j = new Jednotka())
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				// The second line is not a number, so the whole write is refused.
				File.WriteAllLines(j.par.SouborDigitPot, new string[] { "1", "x" });
				Assert.False(okno.ZapisPotenciometry());
				Assert.Contains(j.nac.CHYBA + "|" + j.nac.CHYBNY_FORMAT_SOUBORU + " " + j.par.SouborDigitPot, j.zpravy);
			}
		}

		[Fact]
		public void PotenciometryZeSouboruAZpet()
		{
			using (Jednotka j = new Jednotka())
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				int[] hodnoty = { 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 50, 60 };
				File.WriteAllLines(j.par.SouborDigitPot, Array.ConvertAll(hodnoty, h => h.ToString()));
				Assert.True(okno.ZapisPotenciometry());
				Assert.True(okno.CtiPotenciometry());
				// Reading back fills par.digitpot with the same twelve values in file order.
				Assert.Equal(hodnoty, j.par.digitpot);
			}
		}

		[Fact]
		public void TeplotaADolniMez()
		{
			using (Jednotka j = new Jednotka())
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				int teplota;
				sbyte mez;
				// Only the success of the call is checked, not the temperature value.
				Assert.True(j.exbios.NactiTeplotu(out teplota, true, true));
				// NastavDolniMez takes text, so the sign is parsed from the string.
				Assert.True(okno.NastavDolniMez("-12"));
				Assert.True(j.exbios.NactiDolniMezTeploty(out mez, true, true));
				Assert.Equal(-12, mez);
			}
		}

		[Fact]
		public void DolniMezMimoRozsah()
		{
			using (Jednotka j = new Jednotka())
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				// The accepted range is −50 to 125 inclusive; 126 and −51 are refused.
				Assert.True(j.exbios.NastavDolniMezTeploty(-50, false, true));
				Assert.True(j.exbios.NastavDolniMezTeploty(125, false, true));
				Assert.False(j.exbios.NastavDolniMezTeploty(126, false, true));
				Assert.False(j.exbios.NastavDolniMezTeploty(-51, true, true));
				Assert.Contains(j.nac.CHYBA + "|" + j.nac.CHYBA_ZAPISU_DOLNI_MEZE, j.zpravy);
				// The form rejects 200 with HODNOTA_SPATNY_FORMAT, so the stored limit stays at
				// 125.
				Assert.False(okno.NastavDolniMez("200"));
				Assert.Contains(j.nac.CHYBA + "|" + j.nac.HODNOTA_SPATNY_FORMAT, j.zpravy);
				sbyte mez;
				Assert.True(j.exbios.NactiDolniMezTeploty(out mez, true, true));
				Assert.Equal(125, mez);
			}
		}
	}
}
