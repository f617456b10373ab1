/*
 * Holds seven unsigned 16-bit values, each zero in a default instance.
 */
namespace EPservis
{
	public struct NactenyBlok
	{
		public ushort LogJmeno, JmenoSouboru, Predchazejici, Nasledujici, Delka, CisloChipu, AdresaBloku;
	}
	
}
