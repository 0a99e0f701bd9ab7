using System.Globalization;

namespace Pelvedor { 
	class Validation
	{

		/// <summary>
		/// A fixed en-US culture keeps number and date parsing independent of the device locale.
		/// </summary>
		static CultureInfo culture = new CultureInfo("en-US");

	}
}
