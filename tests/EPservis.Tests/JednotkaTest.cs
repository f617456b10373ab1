/*
 * Checks start-up and connection handling. It verifies that every text and setting loads and that
 * a missing key is reported, connecting at a chosen speed and disconnecting, automatic
 * disconnection after a run of timeouts, and loading the monitor from a folder's monitor.dat,
 * including damaged and missing ones. Connection results are read from
 * ParametryEpis.JednotkaPripojena and from the message boxes Jednotka recorded.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EPISdotNET.Registry;
using Xunit;

namespace EPservis.Tests
{
	/// <summary>
	/// Start, pripojeni a odpojeni, zavedeni monitoru.
	/// </summary>
	public class JednotkaTest
	{
		[Fact]
		public void StartNacteTextyANastaveni()
		{
			using (Jednotka j = new Jednotka())
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				// Every public field of NacteneKonstanty must hold a non-empty text; the field
				// name serves as the failure message.
				foreach (FieldInfo pole in typeof(NacteneKonstanty).GetFields())
					Assert.False(String.IsNullOrEmpty((string)pole.GetValue(j.nac)), pole.Name);
				Assert.StartsWith(j.nac.NAZEV_APLIKACE, okno.Text);
				Assert.Equal("COM1", j.par.KomunikacniPort);

				// The copy switches the unit type and renames the VerzeHW key path, so exactly
				// that key goes missing.
				File.WriteAllText("nastaveni.xml", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EpServis.xml"))
					.Replace("\"Typ_245\"", "\"Typ_236\"").Replace("Cesta=\"Nastaveni\\VerzeHW\"", "Cesta=\"Nastaveni\\Jina\""));
				ParametryEpis par = new ParametryEpis(j.nac);
				Program.NactiNastaveni(new EPISRegister("nastaveni.xml"), par);
				Assert.Equal(TypyJednotky.Typ_236, par.TypJednotky);
				// SouborEEPROM is not read directly; after the type change it resolves to the 236
				// variant.
				Assert.Equal("eeprom236.txt", par.SouborEEPROM);
				// The missing key produces a warning naming VerzeHW, while the other keys still
				// load.
				Assert.Contains(j.zpravy, z => z.Contains("VerzeHW"));
			}
		}

		[Fact]
		public void PripojeniRychlostiAOdpojeni()
		{
			using (Jednotka j = new Jednotka())
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				j.par.KomunikacniRychlost = "9600";
				Assert.True(okno.Pripoj());
				Assert.True(j.par.JednotkaPripojena);
				Assert.Contains(j.nac.INFORMACE + "|" + j.nac.JEDNOTKA_PRIPOJENA, j.zpravy);
				okno.Odpoj();
				Assert.False(j.par.JednotkaPripojena);
				Assert.False(j.exbios.Alive());

				// A speed that is not a number makes Pripoj fail, with a message that wraps the
				// value between the two speed-error texts.
				j.par.KomunikacniRychlost = "abc";
				Assert.False(okno.Pripoj());
				Assert.Contains(j.nac.CHYBA + "|" + j.nac.CHYBA_ZMENA_PRENOS_RYCHLOSTI + "abc" + j.nac.CHYBA_ZMENA_PRENOS_RYCHLOSTI_END, j.zpravy);
				j.par.KomunikacniRychlost = "9600";
				// An invalid port name makes Pripoj fail with CHYBA_OTEVRENI_COM.
				j.par.KomunikacniPort = "XYZ";
				Assert.False(okno.Pripoj());
				Assert.Contains(j.nac.CHYBA + "|" + j.nac.CHYBA_OTEVRENI_COM, j.zpravy);
			}
		}

		[Fact]
		public void AutomatickeOdpojeniPoTimeoutech()
		{
			using (Jednotka j = new Jednotka())
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				IntPtr handle = okno.Handle;
				Assert.True(okno.Pripoj());
				// A 20 ms timeout and a closed port make each Alive call time out quickly.
				j.exbios.TimeoutMaly = 20;
				j.exbios.CloseCom();
				// After each failed Alive the loop pumps messages for 300 ms so the form can
				// handle the timeout. The unit stays connected until the last of
				// POCET_TIMEOTU_PRO_AUTOMATICKE_ODPOJENI timeouts, then the form disconnects it.
				for (int i = 0; i < Konstanty.POCET_TIMEOTU_PRO_AUTOMATICKE_ODPOJENI; i++)
				{
					Assert.True(j.par.JednotkaPripojena);
					Assert.False(j.exbios.Alive());
					DateTime konec = DateTime.Now.AddMilliseconds(300);
					while (DateTime.Now < konec) Application.DoEvents();
				}
				Assert.False(j.par.JednotkaPripojena);
				Assert.Contains(j.nac.INFORMACE + "|" + j.nac.AUTOMATICKE_ODPOJENI_JEDNOTKY, j.zpravy);
			}
		}

		[Fact]
		public void ZavedeniMonitoru()
		{
			using (Jednotka j = new Jednotka())
			{
				Directory.CreateDirectory("monitor245");
				File.WriteAllText("monitor245/monitor.dat", "@P\n0010\n0A0B0C\n0D0E0F\n#\n@D\n0020\n1234\n#\n\x1B\x1Bo\n");
				int timeouty = 0;
				// Counting timeouts from this point on lets the test show that neither the monitor
				// start nor the connect after it produces one.
				j.exbios.TimeOutOccur += delegate { timeouty++; };
				Assert.True(j.exbios.ZavedMonitor("monitor245"));
				Assert.Empty(j.zpravy);
				// Go(0) se posila bez cekani na odpoved a jednotka odpovi na pripojeni hned: ani
				// jedno pozdeji nehlasi timeout.
				Thread.Sleep(j.exbios.TimeoutMaly + 300);
				Assert.True(j.exbios.PripojEpis(200));
				Thread.Sleep(500);
				// The wait before this check gives any late timeout time to fire.
				Assert.Equal(0, timeouty);
			}
		}

		[Fact]
		public void MonitorBezKoncePoskozenyNeboChybi()
		{
			using (Jednotka j = new Jednotka())
			{
				Directory.CreateDirectory("spatny");
				// Unlike the file above, this one ends after its first section, and ZavedMonitor
				// rejects it with CHYBA_ZAVADENI_MONITOR.
				File.WriteAllText("spatny/monitor.dat", "@P\n0010\n0A0B0C\n#\n");
				Assert.False(j.exbios.ZavedMonitor("spatny"));
				Assert.Contains(j.nac.CHYBA + "|" + j.nac.CHYBA_ZAVADENI_MONITOR, j.zpravy);
				// A folder that does not exist gives NENI_MONITOR instead.
				Assert.False(j.exbios.ZavedMonitor("nic"));
				Assert.Contains(j.nac.CHYBA + "|" + j.nac.NENI_MONITOR, j.zpravy);
			}
		}
	}
}
