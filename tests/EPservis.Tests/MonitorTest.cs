/*
 * Checks that a PAL monitor uploaded with PalMonitor compares equal to its file, that one changed
 * bit turns the result into a mismatch, and that FormInformace shows the version it was given.
 */
using System;
using System.IO;
using Xunit;

namespace EPservis.Tests
{
	/// <summary>
	/// Monitor PAL a okno O programu.
	/// </summary>
	public class MonitorTest
	{
		[Fact]
		public void NahraniAPorovnaniMonitoruPal()
		{
			using (Jednotka j = new Jednotka())
			{
				byte[] data = j.Soubor("pal.bin", 200, 200);
				Assert.True(j.exbios.PalMonitor("pal.bin"));
				bool shoda;
				Assert.True(j.exbios.PorovnejMonitor("pal.bin", out shoda));
				Assert.True(shoda);
				data[150] ^= 0x40;
				File.WriteAllBytes("pal.bin", data);
				// The return value only says the comparison ran; the result itself is in shoda.
				Assert.True(j.exbios.PorovnejMonitor("pal.bin", out shoda));
				Assert.False(shoda);
				Assert.Empty(j.zpravy);
			}
		}

		[Fact]
		public void InformaceOProgramu()
		{
			using (FormInformace okno = new FormInformace(DateTime.Now, "1.0.0"))
			{
				Assert.Contains("Verze: 1.0.0", okno.Controls.Find("richTextBox1", true)[0].Text);
			}
		}
	}
}
