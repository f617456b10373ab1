/*
 * Groups three string fields, which stay null until they are assigned.
 */
namespace EPservis
{
	public struct Popisky
	{
		public string Nazev;
		public string ActualValue;
		public string DefaultValue;
	}
}
