using System;
using System.Reflection;
using Foundation;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// The result of a web service run as scripts read it: the CMS list read from the returned data
	/// set, or a date, flag, number (or an array of them) or text.
	/// </summary>
	[Preserve(AllMembers = true)]
	internal sealed class WSResultWrapper
	{
		readonly object value;

		internal WSResultWrapper(object value)
		{
			this.value = value;
		}

		[ScriptProperty("Value")]
		[Obfuscation(Exclude = true)]
		internal object Value
		{
			get { return value; }
		}

		public override string ToString()
		{
			return value == null ? string.Empty : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
