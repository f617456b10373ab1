/*
 * Bundles 179 public string fields into one mutable value type that has no methods, constructors
 * or logic, so the code that fills and reads it decides what each field holds. A new or default
 * instance has every field set to null, so reading a field before it is assigned gives null rather
 * than text. Because this is a struct, each assignment or by-value argument copies the whole set
 * of references. Writing a field on such a copy leaves the original unchanged.
 */
using System.Windows.Forms;

namespace EPservis
{
	/// <summary>
	/// A field can only be set through a variable, field or array element that holds the struct. A
	/// method that fills it must take it by ref or return it, or it only changes its own copy.
	/// </summary>
	public struct NacteneKonstanty
	{
		public string CHYBA_CHIP_VS_FILE;
		public string CHYBA_PROG_CHIP_VS_FILE;
		/// <summary>
		/// This field shares its stem with the field just before it, as do the later fields that
		/// end in _END. Each one is a separate string, so filling one leaves its partner null until
		/// it is assigned as well.
		/// </summary>
		public string CHYBA_PROG_CHIP_VS_FILE_END;
		public string CHYBA_MAZANI_CHIPU;
		public string CHYBA_PROGRAMOVANI_CHIPU;
		public string CHYBA_ZAPISU_INFORMACI_O_CHIPU;
		public string CHYBA;
		public string CHYBA_COM_OTEVRENI;
		public string CHYBA_ROZMEZI_CHIPU;
		public string CHYBA_ROZMEZI_CHIPU_END;
		public string CHYBA_CHIP_OD_VETSI_NEZ_DO;
		public string CHYBA_INDEX_DIGITPOT;
		public string CHYBA_OTEVRENI_SOUBOR;
		public string CHYBA_OTEVRENI_SOUBOR_END;
		public string CHYBA_ZAPIS_EEPROM;
		public string CHYBA_CTENI_EEPROM;
		public string CHYBA_CTENI_TEPLOTY;
		public string CHYBA_CTENI_DOLNI_MEZE;
		public string CHYBA_ZAPISU_DOLNI_MEZE;
		public string CHYBA_CTENI_POT;
		public string CHYBA_ZAPIS_POT;
		public string CHYBA_CTENI_CHIPU;
		public string CHYBA_ZAVADENI_MONITOR;
		public string CHYBA_ODPOJENI;
		public string CHYBA_ZAPISU_CRC_DO_EEPROM;
		public string CHYBA_ZMENA_PRENOS_RYCHLOSTI;
		public string CHYBA_ZMENA_PRENOS_RYCHLOSTI_END;
		public string CHYBA_KONFIGURACE_COM;
		public string CHYBA_ZAVRENI_COM;
		public string CHYBA_OTEVRENI_COM;
		public string CHYBNY_FORMAT_SOUBORU;
		public string HODNOTA_NEEXISTUJE;
		public string HODNOTA_SPATNY_FORMAT;
		public string HODNOTA_MIMO_ROZSAH_0_63;
		public string HODNOTA_MIMO_ROZSAH_0_255;
		public string CHYBA_ZAPISU_IO;
		public string CHYBA_CTENI_IO;
		public string CHYBA_NOVY_SOUBOR;
		public string CHYBA_NAHRAVANI_MONITOR;
		public string CHYBA_POROVNAVANI_MONITOR;
		public string CHYBA_CHIP_MIMO_ROZSAH;
		public string CHYBA_TESTU;
		public string CHYBA_NASTAVENI_ZESILOVACU;
		public string CHYBA_ULOZENI_EEPROM_DO_SOUBORU;
		public string CHYBA_ULOZENI_DIGITPOTU_DO_SOUBORU;
		public string CHYBA_FORMAT;
		public string CHYBA_PRACE_SOUBOR;
		public string CHYBA_PRACE_CHIPY;
		public string UKONCIT_APLIKACI;
		public string HODNOTA;
		public string KONTROLA_CHIP_VS_FILE;
		public string INFORMACE;
		public string MAZANI;
		public string PROGRAMOVANI_CHIPU;
		public string AKTUALIZACE_CHIPU;
		public string ZRUSENO_UZIVATELEM;
		public string CHIP_END;
		public string JEDNOTKA_PRIPOJENA;
		public string JEDNOTKA_ODPOJENA;
		public string VOLNY_PREDVOLENY_ADRESAR;
		public string CHYBNY_ADRESAR;
		public string PROBIHAJICI_AKCE;
		public string VOLBA_TYPU_JEDNOTKY_245;
		public string VOLBA_TYPU_JEDNOTKY_RIS;
		public string AKTUALIZACE_MONITORU;
		public string JEDNOTKA_NENI_PRIPOJENA;
		public string NENI_MONITOR;
		public string JEDNOTKA_NEODPOVIDA;
		public string PROVED_RESET;
		public string ZAVADI_SE_MONITOR;
		public string NEBYLY_NALEZENY_ZADNE_SOUBORY_PRO_PRACI_S_CIPY;
		public string NELZE_ZMENIT_COM;
		public string HLAVICKA_PROGRAMOVANI_CHIPU;
		public string HLAVICKA_MAZANI_CHIPU;
		public string NAZEV_APLIKACE;
		public string NENALEZENY_CHIPY_PRO_AKTUALIZACI;
		public string AKTUALIZACE_CHIPY;
		public string NACITANI_EEPROM;
		public string PROGRAM_VYZADUJE_MINIMALNE_2_OKNA;
		public string PROGRAM_VYZADUJE_MINIMALNE_800_NA_600;
		public string JEDNOTKA_EPIS_JE_JIZ_PRIPOJENA;
		public string AKTUALNI_ADRESAR;
		public string SOUBOR_DIGITPOT;
		public string SOUBOR_EEPROM;
		public string NASTAVENI_DIGITPOTU_ZE_SOUBORU;
		public string NASTAVENI_EEPROM_ZE_SOUBORU;
		public string STAV_KOMUNIKACE;
		public string KOMUNIKACNI_PORT;
		public string KOMUNIKACNI_RYCHLOST;
		public string TYP_PAMETI;
		public string TEPLOTA;
		public string DOLNI_MEZ;
		public string JEDNOTKA_NEPRIPOJENA;
		public string MAZANI_UDAJU_O_CHIPECH;
		public string VSECHNY_CHIPY;
		public string VOLNE;
		public string SMAZAT_SOUBOR_PO_INFOCHIPU;
		public string AUTOMATICKE_ODPOJENI_JEDNOTKY;
		public string CHIPY;
		public string PAMET_EEPROM;
		public string DIGITALNI_POTENCIOMETRY;
		public string DALSI_UDAJE;
		public string ZAPNUTO;
		public string VYPNUTO;
		/// <summary>
		/// The four STAV_CHIPU_ fields are plain strings with no link to each other or to any enum.
		/// Adding another state means adding a field here and also assigning it, because an
		/// unassigned field stays null.
		/// </summary>
		public string STAV_CHIPU_SMAZAN;
		public string STAV_CHIPU_NULOVAN;
		public string STAV_CHIPU_DATA;
		public string STAV_CHIPU_FORMATOVAN;
		public string OKNO_JEDNOBITOVE_VSTUPY;
		public string PIN;
		public string POPIS;
		public string STAV;
		public string RADIO_VSTUPY;
		public string KORIS_VSTUPY;
		public string OKNO_JEDNOBITOVE_VYSTUPY;
		public string RADIO_VYSTUPY;
		public string KORIS_VYSTUPY;
		public string OKNO_KOMUNIKACE_TIMEOUT;
		public string TEXT_KOMUNIKACE_TIMEOUT_MALY;
		public string TEXT_KOMUNIKACE_TIMEOUT_VELKY;
		public string TEST;
		public string HODNOTA_POTENCIOMETRU;
		/// <summary>
		/// From here on, most TEST_ fields are followed by a field with the same stem that starts
		/// with PROBIHA_. A few pairs use the bare stem instead. Each member of a pair is still its
		/// own field and must be set on its own.
		/// </summary>
		public string TEST_ZESILOVACE_U_RIDICE;
		public string PROBIHA_TEST_ZESILOVACE_U_RIDICE;
		public string TEST_ZESILOVACE_DO_VOZU;
		public string PROBIHA_TEST_ZESILOVACE_DO_VOZU;
		public string TEST_ZESILOVACE_VNE_VOZU_PREDNI;
		public string PROBIHA_TEST_ZESILOVACE_VNE_VOZU_PREDNI;
		public string TEST_ZESILOVACE_VNE_VOZU_ZADNI;
		public string PROBIHA_TEST_ZESILOVACE_VNE_VOZU_ZADNI;
		public string TEST_STREDOVE_NAPETI_ZESILOVACE_DO_VOZU;
		public string STREDOVE_NAPETI_ZESILOVACE_DO_VOZU;
		public string TEST_NAPETOVA_KALIBRACE;
		public string NAPETOVA_KALIBRACE;
		public string VNITRNI_NAPAJENI;
		public string TEST_MIKROFON_RIDICE_DO_VOZU;
		public string PROBIHA_TEST_MIKROFON_RIDICE_DO_VOZU;
		public string TEST_MIKROFON_RIDICE_VNE_VOZU;
		public string PROBIHA_TEST_MIKROFON_RIDICE_VNE_VOZU;
		public string TEST_MIKROFONU_PRO_SNIMANI_HLUKU_POZADI;
		public string PROBIHA_TEST_MIKROFONU_PRO_SNIMANI_HLUKU_POZADI;
		public string RUCHOVY_MIKROFON_FILTROVANA_SLOZKA;
		public string TEST_RUCHOVY_MIKROFON_FILTROVANA_SLOZKA;
		public string TEST_RADIOSTANICE_DO_REPRO_RIDICE_PRES_AD_DA;
		public string PROBIHA_TEST_RADIOSTANICE_DO_REPRO_RIDICE_PRES_AD_DA;
		public string TEST_RADIOSTANICE_DO_REPRO_RIDICE_PRES_HP;
		public string PROBIHA_TEST_RADIOSTANICE_DO_REPRO_RIDICE_PRES_HP;
		public string TEST_VSTUPU_RADIOSTANICE;
		public string PROBIHA_TEST_VSTUPU_RADIOSTANICE;
		public string KONTROLNI_SIGNAL_JE_GENEROVAN;
		public string DA_PREVODNIKEM;
		public string MIKROFONEM;
		public string KOMPLETNI_TEST_ZESILOVACU;
		public string KOMPLETNI_TEST_ANALOGOVYCH_VSTUPU;
		public string OKNO_NACTENI_CHIPU_DO_SOUBORU;
		public string NACTENI_CHIPU_DO_SOUBORU;
		public string NACTENI_CHIPU_DO_SOUBORU_END;
		public string CISLO_CHIPU;
		public string NAHRANI_MONITORU;
		public string POROVNANI_MONITORU;
		public string TEST_PAMETI_RAM;
		public string PAMET_RAM_JE_OK;
		public string CHYBNE_PINY_PAMETI_RAM;
		public string OTESTOVAT_LED;
		public string UKONCI_TEST_LED;
		public string OZNAC_VSE;
		public string ODZNAC_VSE;
		public string NAHOD_VSE;
		public string SHOD_VSE;
		public string PRACE_S_CHIPY;
		public string FLASHDISK_VYBER_SOUBORU;
		public string FLASHDISK_NACTENI_SOUBORU;
		public string FLASHDISK_NACTENI;
		public string FLASHDISK_JMENO_SOUBORU;
		public string FLASHDISK_DELKA_SOUBORU;
		public string FLASHDISK_NACITANI_SOUBORU;
		public string FLASHDISK_CHYBA_NACITANI_SOUBORU;
		public string FLASHDISK_NACITANI_CELEHO_SOUBORU;
		public string FLASHDISK_NAHRAVANI_SOUBORU;
	}
}
