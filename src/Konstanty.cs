/*
 * Gathers named integer, byte and string constants used across the program; the private
 * constructor means they are reached only through the type name.
 */
namespace EPservis
{
	/// <summary>
	/// Summary description for Konstanty.
	/// </summary>
	public class Konstanty
	{
		public const string KONFIGURACNI_SOUBOR="EpServis.xml";
		public const string KONFIGURACNI_SOUBOR_TEXTY="EpText.xml";
		public const string EPSERVIS="EpServis";

		public const int POCET_CHIPU_PRO_PRACI=48;
		public const int ZACATEK_RAM=96;
		public const int KONEC_RAM=127;
		public const int POCET_OKEN=4;

		public const int POCET_HISTORIE_VYBERU_CHIPU=5;

		public const int POZICE_CISLO_CIPU=0;
		public const int POZICE_DATA=1;
		public const int POZICE_SOUBOR=2;
		public const int POZICE_DATUM_SOUBOR=3;
		public const int POZICE_DATUM_CHIP=4;

		public const int KOMUNIKACE_TIMEOUT_MAX=50000;
		public const int KOMUNIKACE_TIMEOUT_MIN=10;
		public const int POCET_TIMEOTU_PRO_AUTOMATICKE_ODPOJENI=5;

		public const int PDA1=0;
		public const int PDA2=1;
		public const int PDA3=2;
		public const int PDA4=3;

		/// <summary>
		/// VUZ_DEN through MIKRO run from 0 to 10 without gaps, and PMIKRO through PZRUS reuse the
		/// same 0 to 10 range, so values from the two groups cannot be told apart by number alone.
		/// </summary>
		public const int VUZ_DEN=0;
		public const int VUZ_NOC=1;
		public const int VNE_DEN=2;
		public const int VNE_NOC=3;
		public const int RID_DEN=4;
		public const int RID_NOC=5;

		public const int RD_OUT=6;
		public const int RD_IN=7;

		public const int DEMF=8;
		public const int PREMF=9;
		public const int MIKRO=10;

		/// <summary>
		/// The four values span 900 to 903 but not in source order: EP_MUX is 902 and EP_AMLIF 903.
		/// </summary>
		public const int EPIS_SPEAKER=901;
		public const int EP_AMLIF=903;
		public const int EP_MUX=902;
		public const int EPIS_ANALOG=900;

		public const int CPAN=192;
		public const int RADIO=6;
		public const int DA=5;
		public const int ZAP=1;
		public const int VYP=0;
		public const int ZAP_P=2;
		public const int ZAP_Z=3;

		/// <summary>
		/// The second limit is exactly twice the first, 128 KiB against 256 KiB.
		/// </summary>
		public const int MAX_VEL_SOUBORU_245=131072;
		public const int MAX_VEL_SOUBORU_236=262144;

		public const int PMIKRO=0;
		public const int PRUCHM=1;
		public const int PRUCHMF=2;
		public const int PRSH=3;
		public const int PRS=4;
		public const int PEXT=5;
		public const int PMER=6;
		public const int PVUZ=7;
		public const int PAD2=8;
		public const int PSINUS=9;
		public const int PZRUS=10;
		/// <summary>
		/// PRSHP has the same value as PRSH, so the two compare equal and cannot both appear as
		/// case labels of one switch.
		/// </summary>
		public const int PRSHP=3;

		/// <summary>
		/// Going from free to valid to deleted only clears bits: 15, then 8, then 0.
		/// </summary>
		public const byte VSB_VOLNY_BLOK=15;
		public const byte VSB_PLATNY_BLOK=8;
		public const byte VSB_SMAZANY_BLOK=0;

		/// <summary>
		/// As with the block states, each later page state keeps only a subset of the previous
		/// one's set bits.
		/// </summary>
		public const byte VAT_STRANKA_SMAZANA=255;
		public const byte VAT_STRANKA_K_ZAPISU=248; // 11111000
		public const byte VAT_STRANKA_PLNA=240; // 11110000

		public const byte FLASH_JMENO=0;
		public const byte FLASH_PREDCHAZEJICI=2;
		public const byte FLASH_NASLEDUJICI=4;
		public const byte FLASH_POCET=10;
		
		public const byte ZAPIS_FORMATOVANO_SLOUPA=2;
		public const byte ZAPIS_FORMATOVANO_SLOUPB=17;
		public const byte ZAPIS_FORMATOVANO_SLOUPC=33;
		public const byte ZAPIS_FORMATOVANO_SLOUPD=50;
		/// <summary>
		/// Same value as ZAPIS_FORMATOVANO_SLOUPD.
		/// </summary>
		public const byte ZAPIS_FORMATOVANO_245=50;
		
		private Konstanty(){}
	}
}
