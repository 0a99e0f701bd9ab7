using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Turns a content's HTML layout into the instructions its cell is built from: the layout with
	/// each data field's value written after it.
	/// </summary>
	class HtmlConverter
	{
		internal static HtmlConverter Current { get; } = new HtmlConverter();

		internal string Convert(string layout, IDictionary<string, object> data)
		{
			return (layout ?? string.Empty) + string.Concat(data.Select(field => "<div data-field='" + field.Key + "'>" + field.Value + "</div>"));
		}
	}
}
