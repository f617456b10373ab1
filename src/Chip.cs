namespace EPservis
{
	/// <summary>
	/// Jeden chip jednotky; drzi vysledek posledni kontroly chipu proti souboru.
	/// </summary>
	public class Chip
	{
		private bool crc = false;

		public bool CRC
		{
			get
			{
				return crc;
			}
			set
			{
				crc = value;
			}
		}
	}
}
