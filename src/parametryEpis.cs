/*
 * Holds the settings and current state of one connected unit: its chip list, EEPROM and
 * digital-pot value arrays, chip-selection history, port settings, file paths and folders. The
 * constructor creates 64 Chip objects, fills the history with nacKonst.VOLNE up to
 * Konstanty.POCET_HISTORIE_VYBERU_CHIPU entries, and marks all five IBIS rates as nenastaveno. The
 * SouborEEPROM and SouborDigitPot properties use slot 1 when TypJednotky is Typ_236 and slot 0
 * otherwise. The properties ending in 245 or 236 read and write those same slots directly.
 */
namespace EPservis
{
	using System.Collections;


	public class ParametryEpis  
	{
		//==========================================================================
		#region Constants

		public const int POCET_DIGIT_POTU = 12;

		#endregion
		//==========================================================================
		#region Variables

		public  int[]           eEPROM;
		public	int[]           digitpot;
        private NacteneKonstanty nacKonst; 
		private	byte			pocetChipu = 0;
		private ArrayList		chipy=null;
		
		private ArrayList	historie=null;
		
		private string      typEPIS=null;
		private TypyJednotky	typJednotky = TypyJednotky.Typ_245;
		private bool		pripojeno = false;
		private string		komPort = "";
		private string		komRychlost="";
		private	string		stavKomunikace = "";
		private string		typPameti = "";
		private	int			verzeHW = 0;
		/// <summary>
		/// Slot 0 holds the path for Typ_245 and every other type, and slot 1 holds the path for
		/// Typ_236.
		/// </summary>
		private string[]	souboryDigitPot = {"",""};
		private string[]	souboryEEPROM = new string[2] { "", "" };
		private int			pocetChipuProPraci = Konstanty.POCET_CHIPU_PRO_PRACI;
		private string      slozkaMonitor245 = "";
		private string      slozkaMonitor236 = "";
		private string		aktAdresar ="";
		private int			maxVelSouboru = 131072;	//128 kbytu pro EPIS 236
		/// <summary>
		/// One entry per IBIS rate. The constructor sets all five to nenastaveno, so none is left
		/// at the enum default.
		/// </summary>
		private RychlostComuIbis[] rychlostIbis = new RychlostComuIbis[5];
		private byte ibisCom = 0;
		private bool testAlive = true;
		private byte ioPjiModbus = 0;
		#endregion
		//==========================================================================
		#region Constructor, destructor

		public ParametryEpis(NacteneKonstanty nac)
		{
			nacKonst = nac;
			chipy = new ArrayList();
			// All 64 chips are created whatever PocetChipu says, and pocetChipu itself starts at
			// 0.
			for(byte i=0;i<64; i++)
			{
				Chip newChip = new Chip();
				chipy.Add(newChip);
			}
			eEPROM = new int[30];
			digitpot = new int[POCET_DIGIT_POTU];
			historie = new ArrayList();
			// The history starts full of VOLNE placeholders, so ZaznamHistorieVyberuChipu can read
			// indexes 0 to POCET_HISTORIE_VYBERU_CHIPU-1 before any selection has been made.
			for(int i=0; i<Konstanty.POCET_HISTORIE_VYBERU_CHIPU;i++)
			{
				historie.Add(nacKonst.VOLNE);
			}
			for(int i =0; i < rychlostIbis.Length; i++)
				rychlostIbis[i] = RychlostComuIbis.nenastaveno;
		}

		~ParametryEpis()
		{
		}

		#endregion
		//==========================================================================
		#region Properties
		
		public byte PocetChipu
		{
			get
			{
				return pocetChipu;
			}
			set
			{
				pocetChipu = value;
			}
		}

		public string TypEPIS
		{
			get
			{
				return typEPIS;
			}
			set
			{
				typEPIS = value;
			}
		}

		public TypyJednotky TypJednotky
		{
			get
			{
				return typJednotky;
			}
			set
			{
				typJednotky = value;
			}
		}
		
		/// <summary>
		/// Returns the live list with no setter, so callers change chips in place and cannot
		/// replace the list.
		/// </summary>
		public ArrayList Chipy
		{
			get
			{
				return chipy;
			}
		}

		public bool JednotkaPripojena
		{
			get
			{
				return pripojeno;
			}

			set
			{
				pripojeno = value;
			}
		}		

		public string KomunikacniPort
		{
			get
			{
				return komPort;
			}
			set
			{
				komPort = value;
			}
		}

		public string KomunikacniRychlost
		{
			get
			{
				return komRychlost;
			}
			set
			{
				komRychlost = value;
			}
		}
		
		public string StavKomunikace
		{
			get
			{
				return stavKomunikace;
			}
			set
			{
				stavKomunikace = value;
			}
		}

		public string TypPameti
		{
			get
			{
				return typPameti;
			}
			set
			{
				typPameti = value;
			}
		}

		public int VerzeHW
		{
			get
			{
				return verzeHW;
			}
			set
			{
				verzeHW = value;
			}
		}
	
		public string SouborEEPROM
		{
			get
			{
				// The slot is chosen on each access from the current type. A value set under
				// Typ_245 goes to slot 0, and a later read under Typ_236 returns slot 1, not that
				// value.
				if(typJednotky == TypyJednotky.Typ_236)
					return souboryEEPROM[1];
				return souboryEEPROM[0];
			}
			set
			{
				if(typJednotky == TypyJednotky.Typ_236)
					souboryEEPROM[1] = value;
				else
					souboryEEPROM[0] = value;
			}
		}

		public string SouborEEPROM245
		{
			get
			{
				return souboryEEPROM[0];
			}
			set
			{
				souboryEEPROM[0] = value;
			}
		}
		public string SouborEEPROM236
		{
			get
			{
				return souboryEEPROM[1];
			}
			set
			{
				souboryEEPROM[1] = value;
			}
		}
		
		public string SouborDigitPot
		{
			get
			{
				if(typJednotky == TypyJednotky.Typ_236)
					return souboryDigitPot[1];
				return souboryDigitPot[0];
			}
			set
			{
				if(typJednotky == TypyJednotky.Typ_236)
					souboryDigitPot[1] = value;
				else
					souboryDigitPot[0] = value;
			}
		}
		
		public string SouborDigitPot236
		{
			get
			{
				return souboryDigitPot[1];
			}
			set
			{
				souboryDigitPot[1] = value;
			}
		}

		public string SouborDigitPot245
		{
			get
			{
				return souboryDigitPot[0];
			}
			set
			{
				souboryDigitPot[0] = value;
			}
		}
		
		public int MaxVelSouboru
		{
			get
			{
				return maxVelSouboru;
			}
			set
			{
				maxVelSouboru = value;
			}
		}
					
		/// <summary>
		/// An index outside 0 to Count-1 makes ArrayList throw ArgumentOutOfRangeException. A null
		/// entry comes back as null.
		/// </summary>
		public string ZaznamHistorieVyberuChipu(int index)
		{
			return (string)historie[index];
		}
		
		/// <summary>
		/// The newest entry goes in front and the last, oldest one is dropped once the count
		/// exceeds the limit. With a limit of 5, a sixth insert briefly gives 6 entries, then trims
		/// back to 5. Duplicates are not checked, so picking the same chips twice gives two
		/// entries.
		/// </summary>
		public void VlozNovyZaznamHistorieVyberuChipu(string chipy)
		{
			historie.Insert(0,chipy);
			if(historie.Count > Konstanty.POCET_HISTORIE_VYBERU_CHIPU)
			{
				historie.RemoveAt(historie.Count-1);
			}
		}

		public int PocetChipuProPraci
		{
			get
			{
				return pocetChipuProPraci;
			}
			set
			{
				pocetChipuProPraci = value;			
			}
		}

		public string SlozkaSMonitorem245
		{
			get
			{
				return slozkaMonitor245;
			}
			set
			{
				slozkaMonitor245 = value;
			}
		}

		public string SlozkaSMonitorem236
		{
			get
			{
				return slozkaMonitor236;
			}
			set
			{
				slozkaMonitor236 = value;
			}
		}

		public string AktualniAdresar
		{
			get
			{
				return aktAdresar;
			}
			set
			{
				aktAdresar = value;
			}
		}

		/// <summary>
		/// The getter hands out the stored array itself, and the setter keeps the caller's array. A
		/// change to an element on either side shows up here.
		/// </summary>
		public RychlostComuIbis[] RychlostIbisu
		{
			get
			{
				return rychlostIbis;
			}
			set
			{
				rychlostIbis = value;
			}
		}

		public bool TestAlive
		{
			get
			{
				return testAlive;
			}
			set
			{
				testAlive = value;
			}
		}

		public byte IoPjiModbus
		{
			get
			{
				return ioPjiModbus;
			}
			set
			{
				ioPjiModbus = value;
			}
		}

		#endregion
		//==========================================================================
	}
}
