/*
 * Main window that drives the unit through the shared Exbios object. Menu handlers pick chips,
 * files or folders in dialogs, run the matching Exbios routine and then redraw the single list
 * view. The list shows either chip status rows or files assembled from flash disk blocks, and
 * souboryFlashDisku records which of the two it holds, so downloading works only after a flash
 * disk listing. Connection state lives in parametryEpis, and ZobrazStav copies it into the title
 * after each connect, disconnect and chip refresh. Timeouts reported by Exbios are counted on the
 * UI thread and, once there are enough of them, disconnect the unit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using EPISdotNET.Registry;

namespace EPservis
{
	/// <summary>
	/// Hlavni okno: menu se vsemi akcemi a seznam chipu.
	/// </summary>
	public class FormHlavni : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.ListView listViewChipy;
		private System.Windows.Forms.ColumnHeader columnHeaderChip;
		private System.Windows.Forms.ColumnHeader columnHeaderData;
		private System.Windows.Forms.ColumnHeader columnHeaderSoubor;
		private System.Windows.Forms.ColumnHeader columnHeaderDatumSoubor;
		private System.Windows.Forms.ColumnHeader columnHeaderDatumChip;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private Exbios exbios;
		private ParametryEpis parametryEpis;
		/// <summary>
		/// Handed on unchanged to the test, connector, bit output and UART windows.
		/// </summary>
		private EpisMediator episMediator;
		/// <summary>
		/// Handed only to the connector and bit output windows.
		/// </summary>
		private EPISRegister episText;
		private NacteneKonstanty nacKonst;
		/// <summary>
		/// Timeouts counted since the last Pripoj call, whether or not that call connected.
		/// </summary>
		private int pocetTimeoutu = 0;
		/// <summary>
		/// Soubory flashdisku, ktere prave ukazuje seznam; null, kdyz seznam ukazuje chipy.
		/// </summary>
		private ArrayList souboryFlashDisku = null;

		public FormHlavni(Exbios exbios, ParametryEpis parametryEpis, EpisMediator episMediator, EPISRegister episText, NacteneKonstanty nac)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.exbios = exbios;
			this.parametryEpis = parametryEpis;
			this.episMediator = episMediator;
			this.episText = episText;
			this.nacKonst = nac;
			// Exbios hlasi timeout z vlakna casovace; bez odberatele by vyhodil vyjimku.
			this.exbios.TimeOutOccur += new EventHandler(exbios_TimeOutOccur);
			// The chip column caption comes from the loaded texts, so it is set after
			// InitializeComponent.
			columnHeaderChip.Text = nacKonst.CISLO_CHIPU;
			// The menu needs nacKonst for its captions, so it is built only after the field is
			// assigned.
			VytvorMenu();
			ZobrazStav();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.listViewChipy = new System.Windows.Forms.ListView();
			this.columnHeaderChip = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderData = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSoubor = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDatumSoubor = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderDatumChip = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// listViewChipy
			// 
			this.listViewChipy.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.columnHeaderChip,
																							this.columnHeaderData,
																							this.columnHeaderSoubor,
																							this.columnHeaderDatumSoubor,
																							this.columnHeaderDatumChip});
			this.listViewChipy.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewChipy.FullRowSelect = true;
			this.listViewChipy.Name = "listViewChipy";
			this.listViewChipy.TabIndex = 0;
			this.listViewChipy.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderChip
			// 
			this.columnHeaderChip.Width = 80;
			// 
			// columnHeaderData
			// 
			this.columnHeaderData.Text = "Data";
			this.columnHeaderData.Width = 100;
			// 
			// columnHeaderSoubor
			// 
			this.columnHeaderSoubor.Text = "Soubor";
			this.columnHeaderSoubor.Width = 100;
			// 
			// columnHeaderDatumSoubor
			// 
			this.columnHeaderDatumSoubor.Text = "Datum souboru";
			this.columnHeaderDatumSoubor.Width = 120;
			// 
			// columnHeaderDatumChip
			// 
			this.columnHeaderDatumChip.Text = "Datum v čipu";
			this.columnHeaderDatumChip.Width = 120;
			// 
			// FormHlavni
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(560, 400);
			this.Controls.Add(this.listViewChipy);
			this.Menu = this.mainMenu1;
			this.Name = "FormHlavni";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Polozky menu maji texty z nacKonst, proto se skladaji az tady.
		/// </summary>
		private void VytvorMenu()
		{
			MenuItem menu = mainMenu1.MenuItems.Add("Jednotka");
			menu.MenuItems.Add("Připojit", new EventHandler(Pripojit_Click));
			menu.MenuItems.Add(nacKonst.AKTUALIZACE_MONITORU, new EventHandler(ZavestMonitor_Click));
			menu.MenuItems.Add("Odpojit", new EventHandler(Odpojit_Click));
			menu.MenuItems.Add(nacKonst.AKTUALNI_ADRESAR, new EventHandler(Adresar_Click));
			menu.MenuItems.Add("O programu", new EventHandler(Informace_Click));

			menu = mainMenu1.MenuItems.Add(nacKonst.CHIPY);
			menu.MenuItems.Add(nacKonst.PRACE_S_CHIPY, new EventHandler(StavChipu_Click));
			menu.MenuItems.Add(nacKonst.HLAVICKA_MAZANI_CHIPU, new EventHandler(SmazChipy_Click));
			menu.MenuItems.Add(nacKonst.HLAVICKA_PROGRAMOVANI_CHIPU, new EventHandler(ProgramujChipy_Click));
			menu.MenuItems.Add("Programovat dlouhý soubor", new EventHandler(ProgramujDlouhySoubor_Click));
			menu.MenuItems.Add(nacKonst.AKTUALIZACE_CHIPY, new EventHandler(AktualizujChipy_Click));
			menu.MenuItems.Add("Zapsat jen informace o čipech", new EventHandler(ZapisInfoChipu_Click));
			menu.MenuItems.Add("Kontrola čipů se soubory", new EventHandler(Kontrola_Click));
			menu.MenuItems.Add(nacKonst.OKNO_NACTENI_CHIPU_DO_SOUBORU, new EventHandler(ChipyDoSouboru_Click));

			menu = mainMenu1.MenuItems.Add(nacKonst.PAMET_EEPROM);
			menu.MenuItems.Add(nacKonst.NACITANI_EEPROM, new EventHandler(CtiEEPROM_Click));
			menu.MenuItems.Add(nacKonst.NASTAVENI_EEPROM_ZE_SOUBORU, new EventHandler(ZapisEEPROM_Click));
			menu.MenuItems.Add(nacKonst.SOUBOR_EEPROM, new EventHandler(UlozEEPROM_Click));

			menu = mainMenu1.MenuItems.Add(nacKonst.DIGITALNI_POTENCIOMETRY);
			menu.MenuItems.Add(nacKonst.HODNOTA_POTENCIOMETRU, new EventHandler(CtiPotenciometry_Click));
			menu.MenuItems.Add(nacKonst.NASTAVENI_DIGITPOTU_ZE_SOUBORU, new EventHandler(ZapisPotenciometry_Click));
			menu.MenuItems.Add(nacKonst.SOUBOR_DIGITPOT, new EventHandler(UlozPotenciometry_Click));

			menu = mainMenu1.MenuItems.Add(nacKonst.TEPLOTA);
			menu.MenuItems.Add(nacKonst.TEPLOTA, new EventHandler(CtiTeplotu_Click));
			menu.MenuItems.Add(nacKonst.DOLNI_MEZ, new EventHandler(NastavDolniMez_Click));

			menu = mainMenu1.MenuItems.Add(nacKonst.TEST);
			menu.MenuItems.Add(nacKonst.KOMPLETNI_TEST_ZESILOVACU, new EventHandler(TestZesilovacu_Click));
			menu.MenuItems.Add(nacKonst.KOMPLETNI_TEST_ANALOGOVYCH_VSTUPU, new EventHandler(TestAnalogovychVstupu_Click));
			menu.MenuItems.Add(nacKonst.OKNO_JEDNOBITOVE_VSTUPY, new EventHandler(Konektory_Click));
			menu.MenuItems.Add(nacKonst.OKNO_JEDNOBITOVE_VYSTUPY, new EventHandler(BitVystupy_Click));
			menu.MenuItems.Add("Komunikace po UARTu", new EventHandler(KomunikaceUART_Click));
			// This item calls Exbios.TestPametiRAM directly as its Click handler, unlike the
			// form's own RAM chip test on the next item.
			menu.MenuItems.Add(nacKonst.TEST_PAMETI_RAM, new EventHandler(exbios.TestPametiRAM));
			menu.MenuItems.Add("Test čipů RAM", new EventHandler(TestChipuRAM_Click));
			menu.MenuItems.Add("Test hlásiče", new EventHandler(TestHlasice_Click));

			menu = mainMenu1.MenuItems.Add("Flashdisk");
			MenuItem seznam = menu.MenuItems.Add(nacKonst.FLASHDISK_NACTENI);
			MenuItem nahrat = menu.MenuItems.Add(nacKonst.FLASHDISK_NAHRAVANI_SOUBORU);
			// The order A, B, C, D matters because the handlers use the clicked item's Index: A to
			// D become 0 to 3 in ZobrazFlashdisk and the CastiFlashdisku value in
			// NahrajFlashdisk_Click.
			foreach (string cast in new string[] { "A", "B", "C", "D" })
			{
				seznam.MenuItems.Add(cast, new EventHandler(SeznamFlashdisku_Click));
				nahrat.MenuItems.Add(cast, new EventHandler(NahrajFlashdisk_Click));
			}
			// Bloky is added after the four parts, so its Index 4 reaches the default branch of
			// ZobrazFlashdisk and lists the block disk.
			seznam.MenuItems.Add("Bloky", new EventHandler(SeznamFlashdisku_Click));
			menu.MenuItems.Add(nacKonst.FLASHDISK_NACTENI_SOUBORU, new EventHandler(StahniFlashdisk_Click));

			menu = mainMenu1.MenuItems.Add("Monitor PAL");
			menu.MenuItems.Add(nacKonst.NAHRANI_MONITORU, new EventHandler(PalMonitor_Click));
			menu.MenuItems.Add(nacKonst.POROVNANI_MONITORU, new EventHandler(PorovnejMonitor_Click));
		}

		private void ZobrazStav()
		{
			// The title is rebuilt from parametryEpis each time, so callers update StavKomunikace
			// or TypPameti before calling this.
			this.Text = nacKonst.NAZEV_APLIKACE + " - " + nacKonst.STAV_KOMUNIKACE + ": " + parametryEpis.StavKomunikace
				+ " - " + nacKonst.TYP_PAMETI + ": " + parametryEpis.TypPameti;
		}

		#region Jednotka

		private void Pripojit_Click(object sender, System.EventArgs e)
		{
			Pripoj();
		}

		/// <summary>
		/// Otevre port, nastavi rychlost (57600 je vychozi rychlost OpenCom) a overi jednotku.
		/// </summary>
		internal bool Pripoj()
		{
			// An existing connection is reported and counted as success without reopening the
			// port.
			if (parametryEpis.JednotkaPripojena)
			{
				MessageBox.Show(nacKonst.JEDNOTKA_EPIS_JE_JIZ_PRIPOJENA, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return true;
			}
			int rychlost;
			// The configured speed is held as text, and a non-number stops the attempt before the
			// port is opened.
			if (!Int32.TryParse(parametryEpis.KomunikacniRychlost, out rychlost))
			{
				MessageBox.Show(nacKonst.CHYBA_ZMENA_PRENOS_RYCHLOSTI + parametryEpis.KomunikacniRychlost + nacKonst.CHYBA_ZMENA_PRENOS_RYCHLOSTI_END, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			if (!exbios.OpenCom(parametryEpis.KomunikacniPort)) return false;
			bool pripojeno = true;
			// The speed is changed only when it differs from 57600. For example, 115200 sends
			// SetSpeed and then KonfigurujCom, and if either fails the connection counts as
			// failed.
			if (rychlost != 57600)
				pripojeno = exbios.SetSpeed(rychlost) && exbios.KonfigurujCom(rychlost);
			// Alive runs only if the speed steps succeeded, because && short-circuits.
			pripojeno = pripojeno && exbios.Alive();
			parametryEpis.JednotkaPripojena = pripojeno;
			// Every connect attempt restarts the timeout count, whether it succeeded or not.
			pocetTimeoutu = 0;
			if (pripojeno)
			{
				parametryEpis.StavKomunikace = nacKonst.JEDNOTKA_PRIPOJENA;
				MessageBox.Show(nacKonst.JEDNOTKA_PRIPOJENA, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				// On failure the port is closed again, so a later Pripoj starts from a closed
				// port.
				exbios.CloseCom();
				parametryEpis.StavKomunikace = nacKonst.JEDNOTKA_NEPRIPOJENA;
				MessageBox.Show(nacKonst.JEDNOTKA_NEODPOVIDA, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			ZobrazStav();
			return pripojeno;
		}

		private void Odpojit_Click(object sender, System.EventArgs e)
		{
			Odpoj();
			MessageBox.Show(nacKonst.JEDNOTKA_ODPOJENA, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		internal void Odpoj()
		{
			// ResetEpis is sent only while the unit is marked connected. The port is closed and
			// the state cleared in every case.
			if (parametryEpis.JednotkaPripojena)
				exbios.ResetEpis(true, true);
			exbios.CloseCom();
			parametryEpis.JednotkaPripojena = false;
			parametryEpis.StavKomunikace = nacKonst.JEDNOTKA_ODPOJENA;
			ZobrazStav();
		}

		/// <summary>
		/// BeginInvoke needs a window handle, so a timeout that arrives before the window exists is
		/// dropped.
		/// </summary>
		private void exbios_TimeOutOccur(object sender, EventArgs e)
		{
			// Prichazi z vlakna casovace; obslouzi se ve vlakne okna.
			if (this.IsHandleCreated)
				this.BeginInvoke(new MethodInvoker(ObsluhaTimeoutu));
		}

		private void ObsluhaTimeoutu()
		{
			// Timeouts while disconnected are ignored and not counted.
			if (!parametryEpis.JednotkaPripojena) return;
			pocetTimeoutu++;
			// With threshold N, the Nth counted timeout disconnects. Odpoj clears
			// JednotkaPripojena, so later timeouts are not counted until the next Pripoj resets
			// the count.
			if (pocetTimeoutu < Konstanty.POCET_TIMEOTU_PRO_AUTOMATICKE_ODPOJENI) return;
			Odpoj();
			MessageBox.Show(nacKonst.AUTOMATICKE_ODPOJENI_JEDNOTKY, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void ZavestMonitor_Click(object sender, System.EventArgs e)
		{
			// Opens the port without the checks in Pripoj and without changing JednotkaPripojena.
			// The monitor folder is the 236 folder for unit type 236 and the 245 folder otherwise.
			if (!exbios.OpenCom(parametryEpis.KomunikacniPort)) return;
			string slozka = parametryEpis.TypJednotky == TypyJednotky.Typ_236 ? parametryEpis.SlozkaSMonitorem236 : parametryEpis.SlozkaSMonitorem245;
			if (exbios.ZavedMonitor(slozka))
				MessageBox.Show(nacKonst.AKTUALIZACE_MONITORU, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void Adresar_Click(object sender, System.EventArgs e)
		{
			string slozka = VyberSlozku();
			// Cancelling the folder dialog leaves both the stored folder and the current directory
			// unchanged.
			if (slozka == null) return;
			parametryEpis.AktualniAdresar = slozka;
			// Rutiny s chipy ctou soubory N.chp z aktualniho adresare.
			Directory.SetCurrentDirectory(slozka);
		}

		private void Informace_Click(object sender, System.EventArgs e)
		{
			// Passes the executable's last write time and the product version to the info window.
			new FormInformace(File.GetLastWriteTime(Application.ExecutablePath), Application.ProductVersion).ShowDialog();
		}

		#endregion

		#region Chipy

		/// <summary>
		/// Vrati vybrane chipy, nebo null, kdyz uzivatel volbu zrusil nebo nic nevybral.
		/// </summary>
		private byte[] VyberChipy(VyberChipyForm vyber, string hlavicka)
		{
			vyber.TextHlavicka = hlavicka;
			// Cancel and an empty selection both give null, so callers need only a null check.
			if (vyber.ShowDialog() != DialogResult.OK) return null;
			ArrayList chipy = vyber.VybraneChipy();
			if (chipy.Count == 0) return null;
			// ToArray(typeof(byte)) needs every element of the ArrayList to be a boxed byte.
			return (byte[])chipy.ToArray(typeof(byte));
		}

		/// <summary>
		/// Jen chipy minimum az maximum: jiny vybrany chip, nebo prazdny rozsah, odmitne s CHYBA_CHIP_MIMO_ROZSAH.
		/// </summary>
		internal byte[] VyberChipy(string hlavicka, bool chipyDleSouboru, bool mazaniChipu, int minimum, int maximum)
		{
			byte[] chipy = null;
			// An empty range, where minimum is above maximum, skips the dialog and goes straight
			// to the out-of-range error. For example, minimum 0 and maximum -2 occur when a file
			// needs more chips than remain.
			bool vRozsahu = minimum <= maximum;
			if (vRozsahu)
			{
				VyberChipyForm vyber = new VyberChipyForm(parametryEpis, chipyDleSouboru, nacKonst, mazaniChipu);
				vyber.MinimumChipu = minimum;
				vyber.MaximumChipu = maximum;
				chipy = VyberChipy(vyber, hlavicka);
				// Cancel returns null without an error message.
				if (chipy == null) return null;
				// Every selected chip is checked again against the limits, and one chip outside
				// them rejects the whole selection.
				foreach (byte chip in chipy)
					vRozsahu = vRozsahu && chip >= minimum && chip <= maximum;
			}
			if (!vRozsahu)
			{
				MessageBox.Show(nacKonst.CHYBA_CHIP_MIMO_ROZSAH, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}
			return chipy;
		}

		private byte[] VyberChipy(string hlavicka, bool chipyDleSouboru, bool mazaniChipu)
		{
			// No range check is done here; only the dialog's own limits apply.
			return VyberChipy(new VyberChipyForm(parametryEpis, chipyDleSouboru, nacKonst, mazaniChipu), hlavicka);
		}

		/// <summary>
		/// Naplni seznam stavem zadanych chipu: data, soubor N.chp s datem a datum zapsane v chipu.
		/// </summary>
		internal void ObnovSeznam(byte[] chipy)
		{
			// Switches the list back to chip rows, so flash disk download is refused until the
			// next flash disk listing.
			souboryFlashDisku = null;
			listViewChipy.Items.Clear();
			foreach (byte chip in chipy)
			{
				ushort typ;
				string stav;
				DateTime datumChip;
				int velikost;
				// The first chip that fails identification or status reading stops the loop. Chips
				// after it get no row, so the list can be shorter than chipy.
				if (!exbios.MemIdent(chip, out typ) || !exbios.StavDataChip(chip, out stav, true)) break;
				// TypPameti ends up holding the type of the last chip read, as four uppercase hex
				// digits.
				parametryEpis.TypPameti = typ.ToString("X4");
				ListViewItem radek = listViewChipy.Items.Add(chip.ToString());
				radek.SubItems.Add(stav);
				// N.chp is looked up relative to the current directory, which Adresar_Click sets.
				string soubor = chip.ToString() + ".chp";
				bool existuje = File.Exists(soubor);
				radek.SubItems.Add(existuje ? soubor : "");
				radek.SubItems.Add(existuje ? File.GetLastWriteTime(soubor).ToShortDateString() : "");
				// An empty cell means the info could not be read from the chip.
				radek.SubItems.Add(exbios.NactiInfoChip(chip, out datumChip, out velikost) ? datumChip.ToShortDateString() : "");
			}
			ZobrazStav();
		}

		/// <summary>
		/// Zapise vysledek kontroly do sloupce dat.
		/// </summary>
		private void ZobrazKontrolu(byte[] chipy, bool[] vysledky)
		{
			// Rows match results by index because ObnovSeznam adds rows in the order of chipy. If
			// it stopped early, the loop covers only the rows that exist.
			ObnovSeznam(chipy);
			for (int i = 0; i < listViewChipy.Items.Count; i++)
				listViewChipy.Items[i].SubItems[Konstanty.POZICE_DATA].Text = vysledky[i] ? "OK" : nacKonst.CHYBA;
		}

		private void StavChipu_Click(object sender, System.EventArgs e)
		{
			byte[] chipy = VyberChipy(nacKonst.PRACE_S_CHIPY, false, false);
			if (chipy != null) ObnovSeznam(chipy);
		}

		private void SmazChipy_Click(object sender, System.EventArgs e)
		{
			byte[] chipy = VyberChipy(nacKonst.HLAVICKA_MAZANI_CHIPU, false, true);
			if (chipy == null) return;
			// The list is refreshed from the chips afterwards whatever SmazChipy returned, so it
			// shows their actual state.
			exbios.SmazChipy(chipy);
			ObnovSeznam(chipy);
		}

		private void ProgramujChipy_Click(object sender, System.EventArgs e)
		{
			byte[] chipy = VyberChipy(nacKonst.HLAVICKA_PROGRAMOVANI_CHIPU, true, false);
			if (chipy == null) return;
			exbios.ProgramujChipy(chipy);
			ObnovSeznam(chipy);
		}

		private void ProgramujDlouhySoubor_Click(object sender, System.EventArgs e)
		{
			string[] cesty = VyberSoubory(false);
			if (cesty == null) return;
			// Chipy 236 jsou 0 az 15 (jako ve VyberChipyForm): stranka je horni bajt adresy a chip ma 16 stranek.
			int posledni = parametryEpis.TypJednotky == TypyJednotky.Typ_236 ? 15 : parametryEpis.PocetChipu - 1;
			// The highest allowed first chip leaves room for the whole file. For unit 236 and a
			// file needing 3 chips the maximum is 15 + 1 - 3 = 13, so chips 13, 14 and 15 are
			// used.
			byte[] prvni = VyberChipy(nacKonst.HLAVICKA_PROGRAMOVANI_CHIPU, false, false, 0, posledni + 1 - PocetChipuSouboru(cesty[0]));
			if (prvni == null) return;
			// Only the first selected chip is used as the start, and the rest of the selection is
			// ignored.
			ProgramujDlouhySoubor(prvni[0], cesty[0]);
		}

		/// <summary>
		/// Pocet chipu, ktere soubor zabere: 256 KiB na chip 236, jinak 128 KiB.
		/// </summary>
		private int PocetChipuSouboru(string cesta)
		{
			int velikost = parametryEpis.TypJednotky == TypyJednotky.Typ_236 ? Konstanty.MAX_VEL_SOUBORU_236 : Konstanty.MAX_VEL_SOUBORU_245;
			// Rounds up and never returns less than 1. With chip size S, a file of S + 1 bytes
			// needs 2 chips, and an empty file still counts as 1.
			return Math.Max((int)((new FileInfo(cesta).Length + velikost - 1) / velikost), 1);
		}

		/// <summary>
		/// Nahraje soubor od chipu prvni dal (cely chip za chipem) a zkontroluje ho.
		/// </summary>
		internal void ProgramujDlouhySoubor(byte prvni, string cesta)
		{
			// Chip numbers run consecutively from prvni, one for each chip-sized piece of the
			// file.
			byte[] chipy = new byte[PocetChipuSouboru(cesta)];
			for (int i = 0; i < chipy.Length; i++) chipy[i] = (byte)(prvni + i);
			// ProgramujChipy gets only the first chip together with the file path. A false result
			// skips both the check and the list refresh.
			if (!exbios.ProgramujChipy(new byte[] { prvni }, new string[] { cesta })) return;
			exbios.KontrolaChipVsSouborDlouhy(chipy, cesta);
			bool[] vysledky = new bool[chipy.Length];
			// Each result is the CRC flag of the Chip in parametryEpis.Chipy, looked up by chip
			// number after the check.
			for (int i = 0; i < chipy.Length; i++) vysledky[i] = ((Chip)parametryEpis.Chipy[chipy[i]]).CRC;
			ZobrazKontrolu(chipy, vysledky);
		}

		private void AktualizujChipy_Click(object sender, System.EventArgs e)
		{
			byte[] chipy = VyberChipy(nacKonst.AKTUALIZACE_CHIPY, true, false);
			if (chipy != null) AktualizujChipy(chipy);
		}

		/// <summary>
		/// Najde chipy, jejichz data nebo datum neodpovida souboru, a naprogramuje je znovu.
		/// </summary>
		internal void AktualizujChipy(byte[] chipy)
		{
			DateTime[] casy = new DateTime[chipy.Length];
			for (int i = 0; i < chipy.Length; i++)
			{
				int velikost;
				// A chip whose info cannot be read gets DateTime.MinValue in place of its date.
				if (!exbios.NactiInfoChip(chipy[i], out casy[i], out velikost)) casy[i] = DateTime.MinValue;
			}
			List<byte> chybne;
			string chybneStr;
			// A false result stops without a message. An empty list of out-of-date chips is
			// reported, and nothing is programmed.
			if (!exbios.NajdiNeaktualniChipy(chipy, casy, out chybne, out chybneStr)) return;
			if (chybne.Count == 0)
			{
				MessageBox.Show(nacKonst.NENALEZENY_CHIPY_PRO_AKTUALIZACI, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			MessageBox.Show(nacKonst.AKTUALIZACE_CHIPY + "\n" + chybneStr, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
			// Only the out-of-date chips are programmed, but the list shows every chip that was
			// checked.
			exbios.ProgramujChipy(chybne.ToArray());
			ObnovSeznam(chipy);
		}

		private void ZapisInfoChipu_Click(object sender, System.EventArgs e)
		{
			byte[] chipy = VyberChipy(nacKonst.PRACE_S_CHIPY, true, false);
			if (chipy == null) return;
			exbios.ZapisOnlyInfoChip(chipy);
			ObnovSeznam(chipy);
		}

		private void Kontrola_Click(object sender, System.EventArgs e)
		{
			byte[] chipy = VyberChipy(nacKonst.KONTROLA_CHIP_VS_FILE, true, false);
			if (chipy == null) return;
			bool[] vysledky;
			// The list changes only when the check itself succeeds.
			if (exbios.KontrolaChipVsSoubor(chipy, out vysledky)) ZobrazKontrolu(chipy, vysledky);
		}

		private void ChipyDoSouboru_Click(object sender, System.EventArgs e)
		{
			byte[] chipy = VyberChipy(nacKonst.OKNO_NACTENI_CHIPU_DO_SOUBORU, false, false);
			if (chipy == null) return;
			string slozka = VyberSlozku();
			// Cancelling the folder dialog does nothing.
			if (slozka != null) exbios.ChipToFile(chipy, slozka);
		}

		#endregion

		#region EEPROM a potenciometry

		/// <summary>
		/// Precte cela cisla ze souboru, jedno na radek; pri chybe ukaze zpravu a vrati null.
		/// </summary>
		private int[] NactiHodnoty(string soubor, int pocet)
		{
			string[] radky;
			try
			{
				// Any read failure ends in the open-file error message.
				radky = File.ReadAllLines(soubor);
			}
			catch
			{
				MessageBox.Show(nacKonst.CHYBA_OTEVRENI_SOUBOR + soubor + nacKonst.CHYBA_OTEVRENI_SOUBOR_END, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}
			int[] hodnoty = new int[pocet];
			try
			{
				// Only the first pocet lines are read and extra lines are ignored. Too few lines
				// or a non-number throws and is caught below, so a 3-line file for 4 values fails
				// as a bad format.
				for (int i = 0; i < pocet; i++) hodnoty[i] = Convert.ToInt32(radky[i].Trim());
			}
			catch
			{
				MessageBox.Show(nacKonst.CHYBNY_FORMAT_SOUBORU + " " + soubor, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}
			return hodnoty;
		}

		/// <summary>
		/// Writes one value per line, the same format NactiHodnoty reads back. Any write failure
		/// shows the caller's message followed by the path.
		/// </summary>
		internal void UlozHodnoty(string soubor, int[] hodnoty, string chyba)
		{
			try
			{
				string[] radky = new string[hodnoty.Length];
				for (int i = 0; i < hodnoty.Length; i++) radky[i] = hodnoty[i].ToString();
				File.WriteAllLines(soubor, radky);
			}
			catch
			{
				MessageBox.Show(chyba + " " + soubor, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void ZobrazHodnoty(string nadpis, int[] hodnoty)
		{
			string text = "";
			// Builds one line per value in the form index: value, for example 0: 12.
			for (int i = 0; i < hodnoty.Length; i++) text += i.ToString() + ": " + hodnoty[i].ToString() + "\n";
			MessageBox.Show(text, nadpis, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void CtiEEPROM_Click(object sender, System.EventArgs e)
		{
			// Values are shown only if the whole EEPROM was read. After a failure, the cells read
			// before it keep their new values.
			if (CtiEEPROM()) ZobrazHodnoty(nacKonst.PAMET_EEPROM, parametryEpis.eEPROM);
		}

		internal bool CtiEEPROM()
		{
			// Reads straight into parametryEpis.eEPROM, so UlozEEPROM_Click later saves the values
			// read last.
			for (int i = 0; i < parametryEpis.eEPROM.Length; i++)
			{
				if (!exbios.ReadEEPROM(i, out parametryEpis.eEPROM[i], true, true)) return false;
			}
			return true;
		}

		private void ZapisEEPROM_Click(object sender, System.EventArgs e)
		{
			ZapisEEPROM();
		}

		/// <summary>
		/// Zapise hodnoty ze souboru EEPROM a za ne kontrolni soucet.
		/// </summary>
		internal bool ZapisEEPROM()
		{
			// The file must hold at least as many values as eEPROM has cells.
			int[] hodnoty = NactiHodnoty(parametryEpis.SouborEEPROM, parametryEpis.eEPROM.Length);
			if (hodnoty == null) return false;
			for (int i = 0; i < hodnoty.Length; i++)
			{
				// Stops at the first failed write, so the checksum is written only after every
				// value has been written.
				if (!exbios.WriteEEPROM(i, hodnoty[i], true, true)) return false;
			}
			return exbios.WriteCRCtoEEPROM(true, true);
		}

		private void UlozEEPROM_Click(object sender, System.EventArgs e)
		{
			// Saves whatever parametryEpis.eEPROM holds, whether or not it was read from the unit.
			UlozHodnoty(parametryEpis.SouborEEPROM, parametryEpis.eEPROM, nacKonst.CHYBA_ULOZENI_EEPROM_DO_SOUBORU);
		}

		private void CtiPotenciometry_Click(object sender, System.EventArgs e)
		{
			if (CtiPotenciometry()) ZobrazHodnoty(nacKonst.DIGITALNI_POTENCIOMETRY, parametryEpis.digitpot);
		}

		internal bool CtiPotenciometry()
		{
			// POCET_DIGIT_POTU bounds both this reading loop and the number of values
			// ZapisPotenciometry loads from the file.
			for (int i = 0; i < ParametryEpis.POCET_DIGIT_POTU; i++)
			{
				if (!exbios.ReadPot(i, out parametryEpis.digitpot[i], true)) return false;
			}
			return true;
		}

		private void ZapisPotenciometry_Click(object sender, System.EventArgs e)
		{
			ZapisPotenciometry();
		}

		internal bool ZapisPotenciometry()
		{
			int[] hodnoty = NactiHodnoty(parametryEpis.SouborDigitPot, ParametryEpis.POCET_DIGIT_POTU);
			if (hodnoty == null) return false;
			for (int i = 0; i < hodnoty.Length; i++)
			{
				// The pot number is the line index in the file, and the first failure stops the
				// remaining writes.
				if (!exbios.WritePot((byte)i, hodnoty[i], true, false)) return false;
			}
			return true;
		}

		private void UlozPotenciometry_Click(object sender, System.EventArgs e)
		{
			UlozHodnoty(parametryEpis.SouborDigitPot, parametryEpis.digitpot, nacKonst.CHYBA_ULOZENI_DIGITPOTU_DO_SOUBORU);
		}

		#endregion

		#region Teplota

		private void CtiTeplotu_Click(object sender, System.EventArgs e)
		{
			int teplota;
			sbyte dolniMez;
			// The lower limit is read only after the temperature read succeeds, and both must
			// succeed before the message is shown.
			if (exbios.NactiTeplotu(out teplota, true, true) && exbios.NactiDolniMezTeploty(out dolniMez, true, true))
				MessageBox.Show(nacKonst.TEPLOTA + ": " + teplota.ToString() + "\n" + nacKonst.DOLNI_MEZ + ": " + dolniMez.ToString(), nacKonst.TEPLOTA, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void NastavDolniMez_Click(object sender, System.EventArgs e)
		{
			string zadani = Microsoft.VisualBasic.Interaction.InputBox(nacKonst.DOLNI_MEZ, nacKonst.TEPLOTA, "", -1, -1);
			// An empty answer, which is also what InputBox returns on cancel, does nothing.
			if (zadani != "") NastavDolniMez(zadani);
		}

		/// <summary>
		/// Nastavi dolni mez teploty (-50 az 125) zadanou textem.
		/// </summary>
		internal bool NastavDolniMez(string zadani)
		{
			sbyte dolniMez;
			// SByte.TryParse accepts -128 to 127, so text such as 200 or abc is rejected here with
			// the format message before anything is sent.
			if (!SByte.TryParse(zadani, out dolniMez))
			{
				MessageBox.Show(nacKonst.HODNOTA_SPATNY_FORMAT, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			return exbios.NastavDolniMezTeploty(dolniMez, true, true);
		}

		#endregion

		#region Testy

		private void TestZesilovacu_Click(object sender, System.EventArgs e)
		{
			// The strings are the titles of the tests to offer, and the test window receives them
			// in this order.
			ZobrazTesty(nacKonst.KOMPLETNI_TEST_ZESILOVACU, new string[] { nacKonst.TEST_NAPETOVA_KALIBRACE, nacKonst.TEST_ZESILOVACE_U_RIDICE,
				nacKonst.TEST_ZESILOVACE_DO_VOZU, nacKonst.TEST_STREDOVE_NAPETI_ZESILOVACE_DO_VOZU, nacKonst.TEST_ZESILOVACE_VNE_VOZU_PREDNI,
				nacKonst.TEST_ZESILOVACE_VNE_VOZU_ZADNI });
		}

		private void TestAnalogovychVstupu_Click(object sender, System.EventArgs e)
		{
			ZobrazTesty(nacKonst.KOMPLETNI_TEST_ANALOGOVYCH_VSTUPU, new string[] { nacKonst.TEST_MIKROFON_RIDICE_DO_VOZU, nacKonst.TEST_MIKROFON_RIDICE_VNE_VOZU,
				nacKonst.TEST_MIKROFONU_PRO_SNIMANI_HLUKU_POZADI, nacKonst.TEST_RUCHOVY_MIKROFON_FILTROVANA_SLOZKA,
				nacKonst.TEST_RADIOSTANICE_DO_REPRO_RIDICE_PRES_AD_DA, nacKonst.TEST_RADIOSTANICE_DO_REPRO_RIDICE_PRES_HP, nacKonst.TEST_VSTUPU_RADIOSTANICE });
		}

		/// <summary>
		/// Testy zesilovacu nastavuji potenciometr na hodnotu, kterou ma jednotka prave nastavenou.
		/// </summary>
		internal void ZobrazTesty(string textOkna, string[] testy)
		{
			int hodnotaPot;
			// The current amplifier power pot value is read first and passed to the test window.
			// If the read fails, no window opens.
			if (!exbios.ReadPot(EpisMediator.POT_VYKON_ZESILOVACE, out hodnotaPot, true))
			{
				MessageBox.Show(nacKonst.CHYBA_CTENI_POT, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			new FormKompletniTesty(new ArrayList(testy), textOkna, episMediator, parametryEpis, hodnotaPot, nacKonst).ShowDialog();
		}

		private void Konektory_Click(object sender, System.EventArgs e)
		{
			new FormKonektory(episMediator, episText, nacKonst).ShowDialog();
		}

		private void BitVystupy_Click(object sender, System.EventArgs e)
		{
			new FormBitVystupy(parametryEpis, episMediator, episText, nacKonst).ShowDialog();
		}

		private void KomunikaceUART_Click(object sender, System.EventArgs e)
		{
			new FormKomunikaceUART(episMediator).ShowDialog();
		}

		private void TestChipuRAM_Click(object sender, System.EventArgs e)
		{
			string[] soubor = VyberSoubory(false);
			if (soubor == null) return;
			// The file is chosen before the chips, and only chips from Konstanty.ZACATEK_RAM to
			// Konstanty.KONEC_RAM are accepted.
			byte[] chipy = VyberChipy(nacKonst.TEST_PAMETI_RAM, false, false, Konstanty.ZACATEK_RAM, Konstanty.KONEC_RAM);
			if (chipy != null && exbios.TestujRAM(chipy, soubor[0]))
				MessageBox.Show(nacKonst.PAMET_RAM_JE_OK, nacKonst.TEST_PAMETI_RAM, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void TestHlasice_Click(object sender, System.EventArgs e)
		{
			TestHlasice();
		}

		/// <summary>
		/// Posle hlasici nahodne byty a overi, ze se vrati.
		/// </summary>
		internal bool TestHlasice()
		{
			byte[] vyslano = new byte[6];
			byte[] prijato;
			// Six random bytes are sent, so a stale or fixed reply is unlikely to match.
			new Random().NextBytes(vyslano);
			bool shoda = exbios.OtestujHlasicVysli(vyslano) && exbios.OtestujHlasicPrijmi(out prijato)
				&& Convert.ToBase64String(vyslano) == Convert.ToBase64String(prijato);
			MessageBox.Show(nacKonst.TEST + ": " + (shoda ? "OK" : nacKonst.CHYBA), nacKonst.TEST, MessageBoxButtons.OK, shoda ? MessageBoxIcon.Information : MessageBoxIcon.Error);
			return shoda;
		}

		#endregion

		#region Flashdisk

		private void SeznamFlashdisku_Click(object sender, System.EventArgs e)
		{
			// The clicked item's position in its submenu selects the part: A to D give 0 to 3, and
			// Bloky gives 4.
			ZobrazFlashdisk(((MenuItem)sender).Index);
		}

		/// <summary>
		/// Nacte bloky casti A az D (0 az 3) nebo blokoveho disku (4), slozi z nich soubory, ukaze je
		/// a vrati je.
		/// </summary>
		internal ArrayList ZobrazFlashdisk(int cast)
		{
			ArrayList bloky;
			switch (cast)
			{
				case 0: bloky = exbios.NactiFlashdiskSloupuA(); break;
				case 1: bloky = exbios.NactiFlashdiskSloupuB(); break;
				case 2: bloky = exbios.NactiFlashdiskSloupuC(); break;
				case 3: bloky = exbios.NactiFlashdiskSloupuD(); break;
				// Any other value, including 4, reads the block disk.
				default: bloky = exbios.NactiBlokFlashdisku(); break;
			}
			// Blocks are grouped by file name into one SouborFlashDisku each. The Hashtable finds
			// the file, and the ArrayList keeps files in the order their first block arrived.
			Hashtable podleJmena = new Hashtable();
			ArrayList soubory = new ArrayList();
			foreach (NactenyBlok blok in bloky)
			{
				SouborFlashDisku soubor = (SouborFlashDisku)podleJmena[blok.JmenoSouboru];
				if (soubor == null)
				{
					soubor = new SouborFlashDisku(blok.JmenoSouboru);
					podleJmena[blok.JmenoSouboru] = soubor;
					soubory.Add(soubor);
				}
				soubor.PridejBlok(blok);
			}
			listViewChipy.Items.Clear();
			foreach (SouborFlashDisku soubor in soubory)
			{
				// A file whose blocks cannot be ordered is still listed after the error message.
				if (!soubor.SeradPrvky())
					MessageBox.Show(nacKonst.FLASHDISK_CHYBA_NACITANI_SOUBORU + " " + soubor.JmenoSouboru.ToString(), nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
				// The chip column shows the chip of the file's first block.
				ListViewItem radek = listViewChipy.Items.Add(soubor.BlokySouboru[0].CisloChipu.ToString());
				radek.SubItems.Add(soubor.VelikostSouboru.ToString());
				radek.SubItems.Add(soubor.JmenoSouboru.ToString() + ".chp");
			}
			// Kept so StahniFlashdisk_Click can map selected row indices back to files, since rows
			// and files share the same order.
			souboryFlashDisku = soubory;
			return soubory;
		}

		private void StahniFlashdisk_Click(object sender, System.EventArgs e)
		{
			// Refused while the list shows chips or nothing is selected.
			if (souboryFlashDisku == null || listViewChipy.SelectedIndices.Count == 0)
			{
				MessageBox.Show(nacKonst.FLASHDISK_VYBER_SOUBORU, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			ArrayList vybrane = new ArrayList();
			foreach (int i in listViewChipy.SelectedIndices) vybrane.Add(souboryFlashDisku[i]);
			string slozka = VyberSlozku();
			if (slozka != null && exbios.NactiSouborFlashDisku(vybrane, slozka))
				MessageBox.Show(nacKonst.FLASHDISK_NACTENI_SOUBORU + " " + slozka, nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void NahrajFlashdisk_Click(object sender, System.EventArgs e)
		{
			string[] soubory = VyberSoubory(true);
			// The menu index 0 to 3 is cast straight to CastiFlashdisku, so the enum order must
			// follow A, B, C, D.
			if (soubory != null) exbios.NahrajSouborFlashDisku(soubory, (CastiFlashdisku)((MenuItem)sender).Index);
		}

		#endregion

		#region Monitor PAL

		private void PalMonitor_Click(object sender, System.EventArgs e)
		{
			string[] soubor = VyberSoubory(false);
			if (soubor != null && exbios.PalMonitor(soubor[0]))
				MessageBox.Show(nacKonst.NAHRANI_MONITORU + ": OK", nacKonst.INFORMACE, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		private void PorovnejMonitor_Click(object sender, System.EventArgs e)
		{
			string[] soubor = VyberSoubory(false);
			bool vysledek;
			// The comparison result is shown only if PorovnejMonitor itself succeeded.
			if (soubor != null && exbios.PorovnejMonitor(soubor[0], out vysledek))
				MessageBox.Show(nacKonst.POROVNANI_MONITORU + ": " + (vysledek ? "OK" : nacKonst.CHYBA), nacKonst.INFORMACE, MessageBoxButtons.OK, vysledek ? MessageBoxIcon.Information : MessageBoxIcon.Error);
		}

		#endregion

		private string[] VyberSoubory(bool vice)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Multiselect = vice;
			if (dialog.ShowDialog() != DialogResult.OK) return null;
			// With Multiselect off, FileNames holds one path, and callers then use index 0.
			return dialog.FileNames;
		}

		private string VyberSlozku()
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			// The folder dialog starts at the current directory, which Adresar_Click may have
			// changed.
			dialog.SelectedPath = Directory.GetCurrentDirectory();
			if (dialog.ShowDialog() != DialogResult.OK) return null;
			return dialog.SelectedPath;
		}
	}
}
