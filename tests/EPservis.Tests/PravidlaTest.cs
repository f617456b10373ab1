/*
 * Checks the rules the unit link depends on. It tests the CRC table, a frame with many 0x10 bytes
 * surviving a write and read, and that one changed table entry breaks the link. It also covers
 * VyberChipyForm parsing chip lists typed as text, choosing all chips from history, and hiding the
 * flash-disk option on type 236.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Xunit;

namespace EPservis.Tests
{
	/// <summary>
	/// Pravidla, na kterych stoji prace s jednotkou: ramec a CRC linky, volba chipu textem.
	/// </summary>
	public class PravidlaTest
	{
		[Fact]
		public void RamecSeZdvojenymDleACrc()
		{
			using (Jednotka j = new Jednotka())
			{
				Assert.Equal(0x8005, Linka.InitCRCtable()[1]);
				byte[] data = new byte[600];
				// Every third byte is 0x10 and the rest are the low byte of the index: bytes 0 to
				// 3 are 0x10, 1, 2, 0x10.
				for (int i = 0; i < data.Length; i++) data[i] = (byte)(i % 3 == 0 ? 0x10 : i);
				Assert.True(j.exbios.WriteMem(40, 0, data.Length, data));
				byte[] nacteno = null;
				Assert.True(j.exbios.ReadMem(40, 0, data.Length, ref nacteno));
				Assert.Equal(data, nacteno);

				ushort[] tabulka = j.exbios.FcsTab;
				j.exbios.TimeoutMaly = 20;
				ushort[] spatna = (ushort[])tabulka.Clone();
				// Changing one bit of entry 0x10 is enough to make the Alive exchange fail.
				spatna[0x10] ^= 1;
				// The private ebios field is reached by reflection so the table can be swapped on
				// that object alone. Restoring the original table makes the link work again.
				Ebios ebios = (Ebios)typeof(Exbios).GetField("ebios", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(j.exbios);
				ebios.FcsTab = spatna;
				Assert.False(j.exbios.Alive());
				ebios.FcsTab = tabulka;
				Assert.True(j.exbios.Alive());
			}
		}

		[Fact]
		public void VolbaChipuTextem()
		{
			using (Jednotka j = new Jednotka())
			using (VyberChipyForm vyber = new VyberChipyForm(j.par, false, j.nac, false))
			{
				Assert.Equal(new object[] { (byte)1, (byte)5, (byte)12 }, vyber.ChipyStringToArrayList("1,5,12".ToCharArray()).ToArray());
				// An empty item between commas is a format error, and the result is empty rather
				// than partial.
				Assert.Empty(vyber.ChipyStringToArrayList("1,,2".ToCharArray()));
				Assert.Contains(j.nac.CHYBA + "|" + j.nac.CHYBA_FORMAT, j.zpravy);
				// Chip 64 is out of range and gives an empty result with CHYBA_CHIP_MIMO_ROZSAH.
				Assert.Empty(vyber.ChipyStringToArrayList("64".ToCharArray()));
				Assert.Contains(j.nac.CHYBA + "|" + j.nac.CHYBA_CHIP_MIMO_ROZSAH, j.zpravy);
			}
		}

		[Fact]
		public void VsechnyChipyZHistorieAFlashdiskNa236()
		{
			using (Jednotka j = new Jednotka())
			{
				// Adding VSECHNY_CHIPY to the history and selecting that row yields
				// PocetChipuProPraci chips.
				j.par.VlozNovyZaznamHistorieVyberuChipu(j.nac.VSECHNY_CHIPY);
				using (VyberChipyForm vyber = new VyberChipyForm(j.par, false, j.nac, false))
				{
					vyber.Show();
					((RadioButton)vyber.Controls.Find("radioButtonHistorie", true)[0]).Checked = true;
					((ListView)vyber.Controls.Find("listView1", true)[0]).Items[0].Selected = true;
					Assert.Equal(j.par.PocetChipuProPraci, vyber.VybraneChipy().Count);
				}
				// On type 236 the flash-disk option is hidden even though the last constructor
				// argument is true.
				j.par.TypJednotky = TypyJednotky.Typ_236;
				using (VyberChipyForm vyber = new VyberChipyForm(j.par, false, j.nac, true))
				{
					vyber.Show();
					Assert.False(((RadioButton)vyber.Controls.Find("radioButtonFlashDisk", true)[0]).Visible);
				}
			}
		}
	}
}
