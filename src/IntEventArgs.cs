using System;

namespace EPIS
{
	/// <summary>
	/// Argumenty udalosti MetodaUdalostZmenaRychlosti.
	/// </summary>
	public class IntEventArgs : EventArgs
	{
	}
}
