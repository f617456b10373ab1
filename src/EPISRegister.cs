using System.Xml;
using EPservis;

namespace EPISdotNET.Registry
{
	/// <summary>
	/// Uloziste klicu nad jednim XML souborem: kazdy element Klic ma cestu (Cesta), jmeno,
	/// aktualni a vychozi hodnotu.
	/// </summary>
	public class EPISRegister
	{
		private XmlDocument dokument = new XmlDocument();

		/// <summary>
		/// Nacte soubor; chybejici nebo poskozeny soubor vyhodi vyjimku.
		/// </summary>
		public EPISRegister(string soubor)
		{
			dokument.Load(soubor);
		}

		/// <summary>
		/// Vrati popisky klice; u neexistujiciho klice zustanou vsechny tri null.
		/// </summary>
		public Popisky GetRegisterKey(string cesta)
		{
			Popisky popisky = new Popisky();
			foreach (XmlElement klic in dokument.DocumentElement.GetElementsByTagName("Klic"))
			{
				if (klic.GetAttribute("Cesta") == cesta)
				{
					popisky.Nazev = klic.GetAttribute("Nazev");
					popisky.ActualValue = klic.GetAttribute("ActualValue");
					popisky.DefaultValue = klic.GetAttribute("DefaultValue");
					break;
				}
			}
			return popisky;
		}
	}
}
