using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace EPservis
{
	/// <summary>
	/// Prostředník mezi okny testů a servisu (FormKompletniTesty, FormKomunikaceUART,
	/// FormKonektory, FormBitVystupy) a jednotkou EPIS. Vše jde přes jediný Exbios programu.
	/// </summary>
	public class EpisMediator
	{
		#region konstanty
		internal const byte POT_VYKON_ZESILOVACE = 9;	// Exbios.WritePot: 9 = výkon zesilovače
		// cíle propojení PropojDA: do vozu, vně vozu, řidič, bez výstupu (jen měření A/D)
		private const byte CIL_VUZ = 0;
		private const byte CIL_VNE = 1;
		private const byte CIL_RIDIC = 2;
		private const byte CIL_MERENI = 3;
		private const byte ZDROJ_RADIO_PRIMO = 255;	// přímá cesta radiostanice (RadioOut), mimo PropojDA
		private const int NENASTAVOVAT = -1;	// potenciometr ani stranu vně vozu nenastavovat

		private const byte COM_IBIS = 0;
		private const byte COM_MODBUS = 1;
		private const ushort CASOVAC_UART = 500;	// ms čekání na odpověď zařízení

		// IO adresa bajtu ParametryEpis.IoPjiModbus a jeho bity
		private const int ADRESA_IO_PJI_MODBUS = 0x3E0;
		private const byte BIT_PJI = 0x01;
		private const byte BIT_MODBUS = 0x02;
		private const byte BIT_TOPENI = 0x04;

		private const byte FUNKCE_CTENI_REGISTRU = 3;
		private const byte FUNKCE_ZAPIS_REGISTRU = 6;
		private const byte FUNKCE_CTENI_SOUBORU = 20;
		private const byte REFERENCNI_TYP_SOUBORU = 6;
		private const int REGISTR_IJN_HS = 10;	// 1 = zapnuto, 0 = vypnuto
		private const int REGISTR_IJN_RADIO = 11;
		private const int REGISTR_EEPROM_BSV = 0x100;	// EEPROM BSV jako holding registry od tohoto čísla
		private const int POCET_REGISTRU_EEPROM_BSV = 32;
		private const int ZAZNAMU_V_DOTAZU = 32;	// záznamů (slov) souboru v jednom dotazu
		private const int MAX_CISLO_ZAZNAMU = 0x270F;	// nejvyšší číslo záznamu podle Modbusu

		private const byte IBIS_CR = 0x0D;
		private const string ZADNA_ODPOVED = "Žádná odpověď";
		private const string CHYBNA_ODPOVED = "Chybná odpověď: ";
		private const string CHYBA_RYCHLOSTI_UARTU = "Nepodařilo se nastavit rychlost UARTu";
		#endregion

		private Exbios exbios = null;
		private ParametryEpis parametryEpis = null;
		private NacteneKonstanty nacKonst;

		public EpisMediator(Exbios exbios, ParametryEpis parametryEpis, NacteneKonstanty nac)
		{
			this.exbios = exbios;
			this.parametryEpis = parametryEpis;
			nacKonst = nac;
		}

		#region IO
		public bool IORead(int adresa, out int nacteno, bool zobrazChybu)
		{
			return exbios.IORead(adresa, out nacteno, zobrazChybu);
		}

		public bool IOWrite(int adresa, int hodnota, bool zobrazChybu)
		{
			return exbios.IOWrite(adresa, hodnota, zobrazChybu);
		}
		#endregion

		#region kompletni testy
		public bool NapetovaKalibraceVnitrniNapeti()
		{
			return ProvedTest(true, Konstanty.PMER, CIL_MERENI, 0, NENASTAVOVAT, NENASTAVOVAT, nacKonst.VNITRNI_NAPAJENI, nacKonst.TEST_NAPETOVA_KALIBRACE);
		}

		public bool StredoveNapetiZesilovaceDoVozu()
		{
			return ProvedTest(true, Konstanty.PVUZ, CIL_MERENI, 0, NENASTAVOVAT, NENASTAVOVAT, nacKonst.STREDOVE_NAPETI_ZESILOVACE_DO_VOZU, nacKonst.TEST_STREDOVE_NAPETI_ZESILOVACE_DO_VOZU);
		}

		public bool TestMikrofonuSnimaniHlukuPozadi()
		{
			return ProvedTest(true, Konstanty.PRUCHM, CIL_MERENI, 0, NENASTAVOVAT, NENASTAVOVAT, nacKonst.HODNOTA, nacKonst.TEST_MIKROFONU_PRO_SNIMANI_HLUKU_POZADI);
		}

		public bool RuchovyMikrofonFiltrovanaSlozka()
		{
			return ProvedTest(true, Konstanty.PRUCHMF, CIL_MERENI, 0, NENASTAVOVAT, NENASTAVOVAT, nacKonst.RUCHOVY_MIKROFON_FILTROVANA_SLOZKA, nacKonst.TEST_RUCHOVY_MIKROFON_FILTROVANA_SLOZKA);
		}

		public bool TestZesilovaceURidice(bool zobrazChybu, int hodnota, int hodnotaKmit)
		{
			return ProvedTest(zobrazChybu, Konstanty.PSINUS, CIL_RIDIC, hodnotaKmit, NENASTAVOVAT, hodnota, nacKonst.PROBIHA_TEST_ZESILOVACE_U_RIDICE, nacKonst.TEST_ZESILOVACE_U_RIDICE);
		}

		public bool TestZesilovaceDoVozu(bool zobrazChybu, int hodnota, int hodnotaKmit)
		{
			return ProvedTest(zobrazChybu, Konstanty.PSINUS, CIL_VUZ, hodnotaKmit, NENASTAVOVAT, hodnota, nacKonst.PROBIHA_TEST_ZESILOVACE_DO_VOZU, nacKonst.TEST_ZESILOVACE_DO_VOZU);
		}

		public bool TestZesilovaceVneVozuPredni(bool zobrazChybu, int hodnota, int hodnotaKmit)
		{
			return ProvedTest(zobrazChybu, Konstanty.PSINUS, CIL_VNE, hodnotaKmit, Konstanty.ZAP_P, hodnota, nacKonst.PROBIHA_TEST_ZESILOVACE_VNE_VOZU_PREDNI, nacKonst.TEST_ZESILOVACE_VNE_VOZU_PREDNI);
		}

		public bool TestZesilovaceVneVozuZadni(bool zobrazChybu, int hodnota, int hodnotaKmit)
		{
			return ProvedTest(zobrazChybu, Konstanty.PSINUS, CIL_VNE, hodnotaKmit, Konstanty.ZAP_Z, hodnota, nacKonst.PROBIHA_TEST_ZESILOVACE_VNE_VOZU_ZADNI, nacKonst.TEST_ZESILOVACE_VNE_VOZU_ZADNI);
		}

		public bool PropojenMikrofonRidiceDoVozu(bool zobrazChybu, int hodnota, int hodnotaKmit)
		{
			return ProvedTest(zobrazChybu, Konstanty.PMIKRO, CIL_VUZ, hodnotaKmit, NENASTAVOVAT, NENASTAVOVAT, nacKonst.PROBIHA_TEST_MIKROFON_RIDICE_DO_VOZU, nacKonst.TEST_MIKROFON_RIDICE_DO_VOZU);
		}

		public bool PropojenMikrofonRidiceVneVozu(bool zobrazChybu, int hodnota, int hodnotaKmit)
		{
			return ProvedTest(zobrazChybu, Konstanty.PMIKRO, CIL_VNE, hodnotaKmit, NENASTAVOVAT, NENASTAVOVAT, nacKonst.PROBIHA_TEST_MIKROFON_RIDICE_VNE_VOZU, nacKonst.TEST_MIKROFON_RIDICE_VNE_VOZU);
		}

		public bool TestVstupuPresADDA()
		{
			return ProvedTest(true, Konstanty.PRS, CIL_RIDIC, 0, NENASTAVOVAT, NENASTAVOVAT, nacKonst.PROBIHA_TEST_RADIOSTANICE_DO_REPRO_RIDICE_PRES_AD_DA, nacKonst.TEST_RADIOSTANICE_DO_REPRO_RIDICE_PRES_AD_DA);
		}

		public bool TestVstupuPresHorniPropust()
		{
			return ProvedTest(true, Konstanty.PRSH, CIL_RIDIC, 0, NENASTAVOVAT, NENASTAVOVAT, nacKonst.PROBIHA_TEST_RADIOSTANICE_DO_REPRO_RIDICE_PRES_HP, nacKonst.TEST_RADIOSTANICE_DO_REPRO_RIDICE_PRES_HP);
		}

		public bool TestVstupuPresRS()
		{
			return ProvedTest(true, ZDROJ_RADIO_PRIMO, CIL_RIDIC, 0, NENASTAVOVAT, NENASTAVOVAT, nacKonst.PROBIHA_TEST_VSTUPU_RADIOSTANICE, nacKonst.TEST_VSTUPU_RADIOSTANICE);
		}

		// Společný průběh testu: nastaví potenciometr zesilovače (pot), propojí zdroj s cílem (vně vozu
		// se strana ZAP_P / ZAP_Z), ukáže text (u CIL_MERENI s hodnotou A/D), dokud ho uživatel
		// nezavře, a propojení zruší.
		private bool ProvedTest(bool zobrazChybu, byte zdroj, byte cil, int hodnotaKmit, int strana, int pot, string text, string titulek)
		{
			if (pot != NENASTAVOVAT && !exbios.WritePot(POT_VYKON_ZESILOVACE, pot, false, false))
				return Chyba(zobrazChybu, nacKonst.CHYBA_ZAPIS_POT);

			bool ok;
			if (zdroj == ZDROJ_RADIO_PRIMO)
			{
				ok = exbios.RadioOut(Konstanty.RADIO) && exbios.RidicRepro(Konstanty.RADIO, Konstanty.ZAP, Konstanty.RADIO);
				if (!ok)
					Chyba(zobrazChybu, nacKonst.CHYBA_NASTAVENI_ZESILOVACU);
			}
			else
			{
				ok = exbios.PropojDA(zdroj, cil, zobrazChybu, hodnotaKmit);
				// ZAP_P i ZAP_Z jen přidávají bit k oběma stranám zapnutým v PropojDA, proto se nejdřív
				// obě vypnou.
				if (ok && strana != NENASTAVOVAT)
				{
					ok = exbios.VuzVneRepro(Konstanty.DA, Konstanty.VYP);
					ok = ok && exbios.VuzVneRepro(Konstanty.DA, (byte)strana);
					if (!ok)
						Chyba(zobrazChybu, nacKonst.CHYBA_NASTAVENI_ZESILOVACU);
				}
			}

			if (ok)
			{
				string zprava = text;
				if (cil == CIL_MERENI)
				{
					int nacteno;
					if (exbios.ReadAD(out nacteno))
						zprava += ": " + nacteno.ToString();
					else
						ok = Chyba(zobrazChybu, nacKonst.CHYBA_TESTU);
				}
				else if (zdroj == Konstanty.PSINUS)
					zprava += "\n" + nacKonst.KONTROLNI_SIGNAL_JE_GENEROVAN + nacKonst.DA_PREVODNIKEM;
				else if (zdroj == Konstanty.PMIKRO)
					zprava += "\n" + nacKonst.KONTROLNI_SIGNAL_JE_GENEROVAN + nacKonst.MIKROFONEM;
				if (ok)
					MessageBox.Show(zprava, titulek, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			// Zrušení propojení i po chybě; chybu rušení hlásí jen, když se předtím nic nehlásilo.
			bool zruseno;
			if (zdroj == ZDROJ_RADIO_PRIMO)
				zruseno = exbios.ZrusVsechnaPropojeni() && exbios.RadioOut(Konstanty.PZRUS);
			else
				zruseno = exbios.PropojDA(Konstanty.PZRUS, cil, zobrazChybu && ok, hodnotaKmit);
			return ok && zruseno;
		}

		private bool Chyba(bool zobrazChybu, string text)
		{
			if (zobrazChybu)
				MessageBox.Show(text, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
			return false;
		}
		#endregion

		#region IBIS
		public string[] IbisTabloLinka(string cislo)
		{
			return IbisPovel("l" + CisloIbis(cislo));
		}

		public string[] IbisTabloCil(string cislo)
		{
			return IbisPovel("z" + CisloIbis(cislo));
		}

		/// <param name="adresa">Znak adresy tabla '0'..'?' (tablo 0..15).</param>
		public string[] IbisTabloStav(byte adresa)
		{
			string odpoved;
			string[] vysledek = IbisDotaz("a" + (char)adresa, out odpoved);
			if (odpoved != null && odpoved.Length == 2 && odpoved[0] == 'a')
				vysledek[1] = "Stav tabla " + (adresa - '0') + ": " + odpoved[1] + (odpoved[1] == '0' ? " (v pořádku)" : " (chyba, chybí linka nebo cíl)");
			else if (odpoved != null)
				vysledek[1] = CHYBNA_ODPOVED + odpoved;
			return Zaznam(vysledek);
		}

		/// <param name="adresa">Znak adresy tabla '0'..'?' (tablo 0..15).</param>
		public string[] IbisTabloVerze(byte adresa)
		{
			string odpoved;
			string[] vysledek = IbisDotaz("aV" + (char)adresa, out odpoved);
			if (odpoved != null && odpoved.StartsWith("aV"))
				vysledek[1] = "Verze tabla " + (adresa - '0') + ": " + odpoved.Substring(2);
			else if (odpoved != null)
				vysledek[1] = CHYBNA_ODPOVED + odpoved;
			return Zaznam(vysledek);
		}

		// datový telegram bez odpovědi (linka, cíl)
		private string[] IbisPovel(string text)
		{
			string odpoved;
			string[] vysledek = IbisDotaz(text, out odpoved);
			if (vysledek[1] == ZADNA_ODPOVED)
				vysledek[1] = "Odesláno, telegram je bez odpovědi";
			return Zaznam(vysledek);
		}

		// trojmístné číslo telegramu IBIS z textu okna ("12" i "0012" dá "012")
		private static string CisloIbis(string text)
		{
			int cislo;
			if (text == null || !int.TryParse(text.Replace(" ", ""), out cislo) || cislo < 0 || cislo > 999)
				throw new ArgumentException("Zadejte číslo 0 až 999.");
			return cislo.ToString("000");
		}

		// Odešle telegram IBIS a zkontroluje CR a paritu odpovědi. Vrací { odeslané bajty, text
		// odpovědi nebo popis chyby }; odpoved je text odpovědi bez CR a parity, při chybě null.
		private string[] IbisDotaz(string text, out string odpoved)
		{
			byte[] telegram = TelegramIbis(text);
			string[] vysledek = new string[] { Hex(telegram), null };
			byte[] prijato;
			odpoved = null;
			if (!Komunikace(COM_IBIS, RychlostComuIbis.r1200, telegram, out prijato, vysledek))
				return vysledek;
			int delka = prijato.Length - 2;
			if (delka < 0 || prijato[delka] != IBIS_CR || ParitaIbis(prijato, delka + 1) != prijato[delka + 1])
				vysledek[1] = CHYBNA_ODPOVED + Hex(prijato);
			else
				vysledek[1] = odpoved = Encoding.ASCII.GetString(prijato, 0, delka);
			return vysledek;
		}

		// telegram IBIS (VDV 300): 7bitový text, CR a parita 0x7F xor všech bajtů včetně CR
		private static byte[] TelegramIbis(string text)
		{
			byte[] telegram = new byte[text.Length + 2];
			for (int i = 0; i < text.Length; i++)
				telegram[i] = (byte)(text[i] & 0x7F);
			telegram[text.Length] = IBIS_CR;
			telegram[text.Length + 1] = ParitaIbis(telegram, text.Length + 1);
			return telegram;
		}

		private static byte ParitaIbis(byte[] data, int pocet)
		{
			byte parita = 0x7F;
			for (int i = 0; i < pocet; i++)
				parita ^= data[i];
			return parita;
		}
		#endregion

		#region Modbus
		public string[] ModbusHsOn(bool zapnout)
		{
			return ZapisRegistr(AdresyModbus.IJN, REGISTR_IJN_HS, zapnout ? 1 : 0);
		}

		public string[] ModbusRadioOn(bool zapnout)
		{
			return ZapisRegistr(AdresyModbus.IJN, REGISTR_IJN_RADIO, zapnout ? 1 : 0);
		}

		public string[] ModbusVyctiRegistrIjn()
		{
			return CtiRegistry(AdresyModbus.IJN, 0, (int)DelkaRegistruModbus.IJN);
		}

		public string[] ModbusVyctiRegistrPp()
		{
			return CtiRegistry(AdresyModbus.PP, 0, (int)DelkaRegistruModbus.PP);
		}

		public string[] ModbusVyctiRegistrBsv()
		{
			return CtiRegistry(AdresyModbus.BSV, 0, (int)DelkaRegistruModbus.BSV);
		}

		public string[] ModbusVyctiEepromBsv()
		{
			return CtiRegistry(AdresyModbus.BSV, REGISTR_EEPROM_BSV, POCET_REGISTRU_EEPROM_BSV);
		}

		/// <summary>
		/// Čte soubor cast palubního počítače funkcí 20 po ZAZNAMU_V_DOTAZU záznamech, dokud PP
		/// neodpoví výjimkou (konec souboru), a uloží jeho bajty do cesta; true, když je uložen.
		/// </summary>
		public bool ModbusVyctiSouborPP(int cast, string cesta)
		{
			const int pocet = ZAZNAMU_V_DOTAZU;
			MemoryStream data = new MemoryStream();
			for (int zaznam = 0; zaznam + pocet <= MAX_CISLO_ZAZNAMU + 1; zaznam += pocet)
			{
				byte[] dotaz = new byte[] { 7, REFERENCNI_TYP_SOUBORU, (byte)(cast >> 8), (byte)cast,
					(byte)(zaznam >> 8), (byte)zaznam, 0, pocet };
				byte[] odpoved;
				ModbusDotaz(AdresyModbus.PP, FUNKCE_CTENI_SOUBORU, dotaz, out odpoved);
				if (odpoved == null)
					return false;
				if ((odpoved[1] & 0x80) != 0)
					break;
				// adresa, funkce, délka odpovědi, délka souboru, typ, slova
				if (odpoved.Length != 5 + 2 * pocet || odpoved[2] != 2 + 2 * pocet || odpoved[3] != 1 + 2 * pocet
					|| odpoved[4] != REFERENCNI_TYP_SOUBORU)
					return false;
				data.Write(odpoved, 5, 2 * pocet);
			}
			if (data.Length == 0)
				return false;
			try
			{
				File.WriteAllBytes(cesta, data.ToArray());
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		private string[] ZapisRegistr(AdresyModbus adresa, int registr, int hodnota)
		{
			byte[] dotaz = new byte[] { (byte)(registr >> 8), (byte)registr, (byte)(hodnota >> 8), (byte)hodnota };
			byte[] odpoved;
			string[] vysledek = ModbusDotaz(adresa, FUNKCE_ZAPIS_REGISTRU, dotaz, out odpoved);
			if (vysledek[1] != null)
				return Zaznam(vysledek);
			// odpověď je ozvěnou dotazu
			if (odpoved.Length == 6 && odpoved[2] == dotaz[0] && odpoved[3] == dotaz[1] && odpoved[4] == dotaz[2] && odpoved[5] == dotaz[3])
				vysledek[1] = "Zapsáno R" + registr + "=" + hodnota;
			else
				vysledek[1] = CHYBNA_ODPOVED + Hex(odpoved);
			return Zaznam(vysledek);
		}

		private string[] CtiRegistry(AdresyModbus adresa, int zacatek, int pocet)
		{
			byte[] dotaz = new byte[] { (byte)(zacatek >> 8), (byte)zacatek, (byte)(pocet >> 8), (byte)pocet };
			byte[] odpoved;
			string[] vysledek = ModbusDotaz(adresa, FUNKCE_CTENI_REGISTRU, dotaz, out odpoved);
			if (vysledek[1] != null)
				return Zaznam(vysledek);
			if (odpoved.Length != 3 + 2 * pocet || odpoved[2] != 2 * pocet)
			{
				vysledek[1] = CHYBNA_ODPOVED + Hex(odpoved);
				return Zaznam(vysledek);
			}
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < pocet; i++)
				text.Append((i > 0 ? " R" : "R") + (zacatek + i) + "=" + ((odpoved[3 + 2 * i] << 8) | odpoved[4 + 2 * i]));
			vysledek[1] = text.ToString();
			return Zaznam(vysledek);
		}

		// Odešle rámec Modbus RTU a zkontroluje odpověď (CRC, adresu, funkci). Vrací { odeslané bajty,
		// null } a odpoved bez CRC, nebo { odeslané bajty, popis chyby } a odpoved null či rámec výjimky.
		private string[] ModbusDotaz(AdresyModbus adresa, byte funkce, byte[] data, out byte[] odpoved)
		{
			byte[] ramec = new byte[data.Length + 4];
			ramec[0] = (byte)adresa;
			ramec[1] = funkce;
			Array.Copy(data, 0, ramec, 2, data.Length);
			ushort crc = CrcModbus(ramec, ramec.Length - 2);
			ramec[ramec.Length - 2] = (byte)crc;
			ramec[ramec.Length - 1] = (byte)(crc >> 8);
			string[] vysledek = new string[] { Hex(ramec), null };

			byte[] prijato;
			odpoved = null;
			if (!Komunikace(COM_MODBUS, RychlostComuIbis.r9600, ramec, out prijato, vysledek))
				return vysledek;
			int delka = prijato.Length - 2;
			if (delka < 3 || CrcModbus(prijato, delka) != (prijato[delka] | (prijato[delka + 1] << 8))
				|| prijato[0] != ramec[0] || (prijato[1] & 0x7F) != funkce)
			{
				vysledek[1] = CHYBNA_ODPOVED + Hex(prijato);
				return vysledek;
			}
			odpoved = new byte[delka];
			Array.Copy(prijato, odpoved, delka);
			if ((odpoved[1] & 0x80) != 0)
				vysledek[1] = "Výjimka Modbus, kód " + odpoved[2] + (odpoved[2] == 1 ? " (nepovolená funkce)" : odpoved[2] == 2 ? " (nepovolená adresa)" : "");
			return vysledek;
		}

		// CRC-16/Modbus (počátek 0xFFFF, zrcadlený polynom 0xA001); do rámce jde nižší bajt první
		private static ushort CrcModbus(byte[] data, int pocet)
		{
			ushort crc = 0xFFFF;
			for (int i = 0; i < pocet; i++)
			{
				crc ^= data[i];
				for (int bit = 0; bit < 8; bit++)
				{
					if ((crc & 1) != 0)
						crc = (ushort)((crc >> 1) ^ 0xA001);
					else
						crc >>= 1;
				}
			}
			return crc;
		}
		#endregion

		#region UART
		public bool UartPjiOn(bool zapnout)
		{
			return NastavBitUartu(BIT_PJI, zapnout);
		}

		public bool UartModbusOn(bool zapnout)
		{
			return NastavBitUartu(BIT_MODBUS, zapnout);
		}

		public bool UartTopeniOn(bool zapnout)
		{
			return NastavBitUartu(BIT_TOPENI, zapnout);
		}

		// nastaví nebo shodí bit v ParametryEpis.IoPjiModbus a zapíše bajt do jednotky; při chybě zůstane původní
		private bool NastavBitUartu(byte bit, bool zapnout)
		{
			byte novy = zapnout ? (byte)(parametryEpis.IoPjiModbus | bit) : (byte)(parametryEpis.IoPjiModbus & ~bit);
			if (!exbios.IOWrite(ADRESA_IO_PJI_MODBUS, novy, true))
				return false;
			parametryEpis.IoPjiModbus = novy;
			return true;
		}

		// Nastaví rychlost UARTu a pošle data; při chybě jednotky nebo bez odpovědi zařízení zapíše
		// text do vysledek[1] a vrátí false.
		private bool Komunikace(byte com, RychlostComuIbis rychlost, byte[] data, out byte[] odpoved, string[] vysledek)
		{
			odpoved = null;
			if (!exbios.NastavRychlostUARTu(com, rychlost))
			{
				// Exbios si rychlost uloží před odesláním, takže by ji příště už neposlal.
				parametryEpis.RychlostIbisu[com] = RychlostComuIbis.nenastaveno;
				vysledek[1] = CHYBA_RYCHLOSTI_UARTU;
				return false;
			}
			if (!exbios.KomunikaceUART(com, CASOVAC_UART, data, out odpoved))
				vysledek[1] = nacKonst.JEDNOTKA_NEODPOVIDA;
			else if (odpoved == null || odpoved.Length == 0)
				vysledek[1] = ZADNA_ODPOVED;
			return vysledek[1] == null;
		}

		// Okno UARTu píše do logu vysledek[0]: k odeslaným bajtům přidá, co přišlo zpět nebo co selhalo.
		private static string[] Zaznam(string[] vysledek)
		{
			vysledek[0] += " → " + vysledek[1];
			return vysledek;
		}

		private static string Hex(byte[] data)
		{
			return BitConverter.ToString(data).Replace('-', ' ');
		}
		#endregion
	}
}
