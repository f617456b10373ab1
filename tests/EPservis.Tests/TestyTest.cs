/*
 * Runs the service tests through EpisMediator, Exbios and their forms: voltage calibration, the
 * amplifier test, complete test navigation, connector inputs, bit outputs, IBIS and Modbus
 * communication, the RAM tests and the announcer test. Results are checked on ports and
 * potentiometers read back with IORead or ReadPot, and on the message boxes Jednotka recorded.
 * Several tests clear or compare the whole zpravy list, so the number and order of messages
 * matter.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace EPservis.Tests
{
	/// <summary>
	/// Kompletni testy, konektory a bitove vystupy, UART, RAM a hlasic.
	/// </summary>
	public class TestyTest
	{
		[Fact]
		public void KompletniTestyMerenimASignalem()
		{
			using (Jednotka j = new Jednotka())
			{
				int ad;
				Assert.True(j.exbios.ReadAD(out ad));
				Assert.True(j.mediator.NapetovaKalibraceVnitrniNapeti());
				// The calibration message shows the raw A/D value read just before, after the
				// VNITRNI_NAPAJENI text.
				Assert.Contains(j.nac.TEST_NAPETOVA_KALIBRACE + "|" + j.nac.VNITRNI_NAPAJENI + ": " + ad, j.zpravy);

				// The amplifier power 40 ends up in potentiometer POT_VYKON_ZESILOVACE, as the
				// read-back below shows.
				Assert.True(j.mediator.TestZesilovaceDoVozu(true, 40, 3));
				Assert.Contains(j.zpravy, z => z.StartsWith(j.nac.TEST_ZESILOVACE_DO_VOZU + "|" + j.nac.PROBIHA_TEST_ZESILOVACE_DO_VOZU));
				int pot;
				Assert.True(j.exbios.ReadPot(EpisMediator.POT_VYKON_ZESILOVACE, out pot, true));
				Assert.Equal(40, pot);
				Assert.True(j.exbios.VuzVneRepro(Konstanty.DA, (byte)Konstanty.ZAP_P));
				Assert.True(j.exbios.IORead(903, out pot, true));
				Assert.Equal(0x4000, pot);

				// Mezernik na tlacitku Vpred stiskne tlacitko; nahled klaves okna test nespusti.
				j.zpravy.Clear();
				// zpravy was just cleared, so the empty check below sees only what the key press
				// produced.
				using (FormKompletniTesty testy = new FormKompletniTesty(new System.Collections.ArrayList { j.nac.TEST_NAPETOVA_KALIBRACE }, "", j.mediator, j.par, 40, j.nac))
				{
					testy.Show();
					testy.ActiveControl = (Button)testy.Controls.Find("buttonVpred", true)[0];
					// The private handler is called directly by reflection with a null sender; it
					// must not start the focused test.
					testy.GetType().GetMethod("FormKompletniTesty_KeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(testy, new object[] { null, new KeyPressEventArgs(' ') });
					Assert.Empty(j.zpravy);
				}

				// With the port closed, the complete amplifier test cannot read the potentiometer
				// and reports CHYBA_CTENI_POT.
				j.exbios.CloseCom();
				using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
					okno.ZobrazTesty(j.nac.KOMPLETNI_TEST_ZESILOVACU, new string[0]);
				Assert.Contains(j.nac.CHYBA + "|" + j.nac.CHYBA_CTENI_POT, j.zpravy);
			}
		}

		[Fact]
		public void KonektoryCtouPortyATexty()
		{
			using (Jednotka j = new Jednotka())
			{
				// The ports are set before FormKonektory is created, because the form shows their
				// state as soon as it is constructed.
				Assert.True(j.exbios.IOWrite(FormKonektory.adrK109, 0x2005, true));
				Assert.True(j.exbios.IOWrite(FormKonektory.adrK801, 0x4, true));
				using (FormKonektory okno = new FormKonektory(j.mediator, j.texty, j.nac))
				{
					ListView vstupy = (ListView)okno.Controls.Find("listView1", true)[0];
					// Column 3 holds each input's state as "1" or "0", and column 1 holds the text
					// from the Texty\Jednobitove vstupy radio key.
					Assert.Equal("1", vstupy.Items[0].SubItems[3].Text);
					Assert.Equal("0", vstupy.Items[1].SubItems[3].Text);
					Assert.Equal("1", vstupy.Items[2].SubItems[3].Text);
					Assert.Equal("1", vstupy.Items[8].SubItems[3].Text);
					Assert.Equal("1", ((ListView)okno.Controls.Find("listView3", true)[0]).Items[1].SubItems[3].Text);
					Assert.Equal(j.texty.GetRegisterKey("Texty\\Jednobitove vstupy radio\\D0").ActualValue, vstupy.Items[0].SubItems[1].Text);
					okno.GetType().GetMethod("button3_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(okno, new object[] { null, null });
					int port;
					Assert.True(j.exbios.IORead(FormKonektory.adrK109, out port, true));
					Assert.Equal(0x3FF, port);
				}
			}
		}

		[Fact]
		public void BitovyVystupZapnoutAVypnout()
		{
			using (Jednotka j = new Jednotka())
			using (FormBitVystupy okno = new FormBitVystupy(j.par, j.mediator, j.texty, j.nac))
			{
				int port;
				// Checking item 3 sets bit 3 of port 0x83C0 (value 0x8), and unchecking it clears
				// the bit again.
				okno.listView1.Items[3].Checked = true;
				Assert.True(j.exbios.IORead(0x83C0, out port, true));
				Assert.Equal(0x8, port);
				okno.listView1.Items[3].Checked = false;
				Assert.True(j.exbios.IORead(0x83C0, out port, true));
				Assert.Equal(0, port);
				ListView koris = (ListView)okno.Controls.Find("listView2", true)[0];
				// Switching an item of the second list on and then off leaves port 0x8080 at zero.
				koris.Items[1].Checked = true;
				koris.Items[1].Checked = false;
				Assert.True(j.exbios.IORead(0x8080, out port, true));
				Assert.Equal(0, port);
			}
		}

		[Fact]
		public void KomunikaceUartIbisAModbus()
		{
			using (Jednotka j = new Jednotka())
			{
				j.mediator.IbisTabloLinka("12");
				j.mediator.IbisTabloCil("45");
				// Each IBIS and Modbus call returns text lines with the sent bytes in hex, an
				// arrow and the decoded result.
				Assert.Equal("61 33 0D 20 → Stav tabla 3: 0 (v pořádku)", j.mediator.IbisTabloStav((byte)'3')[0]);

				string[] zapis = j.mediator.ModbusHsOn(true);
				Assert.Equal("01 06 00 0A 00 01 68 08 → Zapsáno R10=1", zapis[0]);
				Assert.Contains(" R10=1 ", j.mediator.ModbusVyctiRegistrIjn()[1]);

				Assert.True(j.mediator.ModbusVyctiSouborPP(1, "pp.bin"));
				// Reading PP file 1 writes exactly 1024 bytes to pp.bin.
				Assert.Equal(1024, new FileInfo("pp.bin").Length);

				Assert.True(j.mediator.UartModbusOn(true));
				int port;
				Assert.True(j.exbios.IORead(0x3E0, out port, true));
				// Turning UART Modbus on writes par.IoPjiModbus to port 0x3E0, and that value must
				// not be zero.
				Assert.Equal(j.par.IoPjiModbus, port);
				Assert.NotEqual(0, port);
			}
		}

		[Fact]
		public void TestPametiRamJednotky()
		{
			using (Jednotka j = new Jednotka())
			{
				// TestPametiRAM accepts null sender and arguments, and its only output is one
				// message saying the RAM is fine.
				j.exbios.TestPametiRAM(null, null);
				Assert.Equal(new string[] { j.nac.TEST_PAMETI_RAM + "|" + j.nac.PAMET_RAM_JE_OK }, j.zpravy.ToArray());
			}
		}

		[Fact]
		public void TestChipuRam()
		{
			using (Jednotka j = new Jednotka())
			{
				byte[] data = j.Soubor("ram.bin", 5000, 96);
				// The file is written to the chips from ZACATEK_RAM to KONEC_RAM; KONEC_RAM must
				// then hold the file from its start.
				Assert.True(j.exbios.TestujRAM(new byte[] { Konstanty.ZACATEK_RAM, Konstanty.KONEC_RAM }, "ram.bin"));
				byte[] nacteno = null;
				Assert.True(j.exbios.CtiChip(Konstanty.KONEC_RAM, 0, 1000, ref nacteno, true));
				Assert.Equal(new ArraySegment<byte>(data, 0, 1000), nacteno);
				Assert.Empty(j.zpravy);

				// Vyber chipu s vychozi volbou (vsechny chipy) potvrdi OK: chipy 0 az 47 nejsou RAM.
				Timer potvrd = new Timer();
				// The timer confirms the modal chip dialog once it is open; without it VyberChipy
				// would wait for a user.
				potvrd.Tick += delegate { foreach (Form vyber in new System.Collections.ArrayList(Application.OpenForms)) if (vyber is VyberChipyForm) vyber.DialogResult = DialogResult.OK; };
				potvrd.Start();
				// When the confirmed choice falls outside ZACATEK_RAM..KONEC_RAM, VyberChipy
				// returns null and shows exactly one CHYBA_CHIP_MIMO_ROZSAH message.
				using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
					Assert.Null(okno.VyberChipy(j.nac.TEST_PAMETI_RAM, false, false, Konstanty.ZACATEK_RAM, Konstanty.KONEC_RAM));
				potvrd.Dispose();
				Assert.Equal(new string[] { j.nac.CHYBA + "|" + j.nac.CHYBA_CHIP_MIMO_ROZSAH }, j.zpravy.ToArray());
			}
		}

		[Fact]
		public void TestHlasice()
		{
			using (Jednotka j = new Jednotka())
			using (FormHlavni okno = new FormHlavni(j.exbios, j.par, j.mediator, j.texty, j.nac))
			{
				Assert.True(okno.TestHlasice());
				// The announcer test ends with exactly one message, whose title is TEST and whose
				// text is TEST followed by ": OK".
				Assert.Equal(new string[] { j.nac.TEST + "|" + j.nac.TEST + ": OK" }, j.zpravy.ToArray());
			}
		}
	}
}
