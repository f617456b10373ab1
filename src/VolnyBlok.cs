namespace EPservis
{
	/// <summary>
	/// Summary description for VolnyBlok.
	/// </summary>
	public struct VolnyBlok
	{
		public ushort CisloChipu;
		public ushort AdresaBloku;
			
		/// <summary>
		/// Stores the chip number and block address exactly as passed.
		/// </summary>
		public VolnyBlok(ushort chip, ushort adr)
		{
			CisloChipu = chip;
			AdresaBloku = adr;
		}
	}
}
