/*
 * Starts the program. It loads two XML registers from the program folder: one with texts and one
 * with settings. By reflection it fills a NacteneKonstanty object with the texts and a
 * ParametryEpis object with the settings, moves to the configured working directory, then builds
 * Exbios and EpisMediator on those same objects and runs FormHlavni. If either register cannot be
 * opened, the error box is shown and the program ends. Missing or bad keys only raise one warning
 * per file, and loading goes on with what was read.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EPISdotNET.Registry;

namespace EPservis
{
	/// <summary>
	/// Start programu: nacte texty a nastaveni, vytvori tridy pro praci s jednotkou a spusti
	/// hlavni okno.
	/// </summary>
	public class Program
	{
		/// <summary>
		/// Nastaveni z EpServis.xml; jmena klicu jsou jmena vlastnosti ParametryEpis.
		/// </summary>
		private static readonly string[] NASTAVENI = { "KomunikacniPort", "KomunikacniRychlost", "TypJednotky", "VerzeHW",
			"PocetChipu", "PocetChipuProPraci", "AktualniAdresar", "SlozkaSMonitorem245", "SlozkaSMonitorem236",
			"SouborEEPROM245", "SouborEEPROM236", "SouborDigitPot245", "SouborDigitPot236" };

		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread. The order matters:
		/// ParametryEpis gets the texts in its constructor before the settings overwrite its
		/// properties, and Exbios, EpisMediator and FormHlavni all receive the same parametryEpis
		/// and nacKonst references.
		/// </summary>
		[STAThread]
		static void Main()
		{
			EPISRegister texty = NactiRegistr(Konstanty.KONFIGURACNI_SOUBOR_TEXTY);
			EPISRegister nastaveni = NactiRegistr(Konstanty.KONFIGURACNI_SOUBOR);
			// Both registers are required, and NactiRegistr has already shown the reason, so Main
			// just returns.
			if (texty == null || nastaveni == null) return;

			NacteneKonstanty nacKonst = NactiTexty(texty);
			ParametryEpis parametryEpis = new ParametryEpis(nacKonst);
			NactiNastaveni(nastaveni, parametryEpis);
			try
			{
				// A bad AktualniAdresar is reported but is not fatal; the program keeps running in
				// the previous working directory.
				Directory.SetCurrentDirectory(parametryEpis.AktualniAdresar);
			}
			catch
			{
				MessageBox.Show(nacKonst.CHYBNY_ADRESAR + " " + parametryEpis.AktualniAdresar, nacKonst.CHYBA, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			Exbios exbios = new Exbios(parametryEpis, nacKonst);
			EpisMediator episMediator = new EpisMediator(exbios, parametryEpis, nacKonst);
			Application.Run(new FormHlavni(exbios, parametryEpis, episMediator, texty, nacKonst));
		}

		/// <summary>
		/// Soubor se hleda u programu; kdyz chybi, rekne to uzivateli a vrati null.
		/// </summary>
		private static EPISRegister NactiRegistr(string soubor)
		{
			try
			{
				// The path is relative to the executable folder, not to the working directory,
				// which Main changes only later.
				return new EPISRegister(Path.Combine(Application.StartupPath, soubor));
			}
			catch (Exception e)
			{
				// Any exception from opening or parsing is caught here. The title is the fixed
				// Konstanty.EPSERVIS because no texts may be loaded yet.
				MessageBox.Show("Nelze načíst soubor " + soubor + ": " + e.Message, Konstanty.EPSERVIS, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return null;
			}
		}

		/// <summary>
		/// Naplni kazdy text NacteneKonstanty z klice Konstanty\JMENO.
		/// </summary>
		public static NacteneKonstanty NactiTexty(EPISRegister texty)
		{
			ArrayList chybi = new ArrayList();
			object nacKonst = new NacteneKonstanty();
			// Every public field is filled, so a new text needs only a field and a matching
			// Konstanty\NAME key in the texts file. Each value is assigned as a string.
			foreach (FieldInfo pole in typeof(NacteneKonstanty).GetFields())
			{
				string text = texty.GetRegisterKey("Konstanty\\" + pole.Name).ActualValue;
				// A null value is still assigned to the field, and its name is collected so all
				// gaps go into one warning.
				if (text == null) chybi.Add(pole.Name);
				pole.SetValue(nacKonst, text);
			}
			OznamChybejici(Konstanty.KONFIGURACNI_SOUBOR_TEXTY, chybi);
			return (NacteneKonstanty)nacKonst;
		}

		/// <summary>
		/// Nastavi ParametryEpis z klicu Nastaveni\JMENO; chybejici nebo spatny klic necha vychozi hodnotu.
		/// </summary>
		public static void NactiNastaveni(EPISRegister nastaveni, ParametryEpis parametryEpis)
		{
			ArrayList chybi = new ArrayList();
			// Only the names in NASTAVENI are read. A name that is not a public property of
			// ParametryEpis makes GetProperty return null, and the exception that follows is
			// caught and reported like a missing key.
			foreach (string jmeno in NASTAVENI)
			{
				PropertyInfo vlastnost = typeof(ParametryEpis).GetProperty(jmeno);
				string hodnota = nastaveni.GetRegisterKey("Nastaveni\\" + jmeno).ActualValue;
				try
				{
					// Throwing here sends a missing key through the same catch as a value that
					// fails to convert, so both land in the warning list and the property keeps
					// its default.
					if (hodnota == null)
						throw new ArgumentNullException(jmeno);
					// Enums are parsed by member name: for example "Typ_236" sets TypJednotky to
					// TypyJednotky.Typ_236. Other types go through Convert.ChangeType, which uses
					// the current culture for numbers.
					if (vlastnost.PropertyType.IsEnum)
						vlastnost.SetValue(parametryEpis, Enum.Parse(vlastnost.PropertyType, hodnota), null);
					else
						vlastnost.SetValue(parametryEpis, Convert.ChangeType(hodnota, vlastnost.PropertyType), null);
				}
				catch
				{
					chybi.Add(jmeno);
				}
			}
			OznamChybejici(Konstanty.KONFIGURACNI_SOUBOR, chybi);
		}

		private static void OznamChybejici(string soubor, ArrayList chybi)
		{
			// Nothing is shown when every key was read. Otherwise one warning lists the names,
			// e.g. "KomunikacniPort, VerzeHW".
			if (chybi.Count > 0)
				MessageBox.Show("V souboru " + soubor + " chybí nebo jsou chybné klíče: " + String.Join(", ", (string[])chybi.ToArray(typeof(string))), Konstanty.EPSERVIS, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
	}
}
