/*
 * The four members are numbered 0 to 3, so the default value is Typ_245.
 */
namespace EPservis
{
	public enum TypyJednotky {
		Typ_245 = 0,
		Typ_236 = 1,
		Typ_Sloup = 2,
		Typ_Sloupek = 3
	}
}
