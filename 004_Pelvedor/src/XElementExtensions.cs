using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Helpers for reading layout xml; the names they look up are cached until ClearInstance.
	/// </summary>
	internal static class XElementExtensions
	{
		static readonly Dictionary<string, XName> names = new Dictionary<string, XName> ();

		internal static void ClearInstance ()
		{
			lock (names) {
				names.Clear ();
			}
		}
	}
}
