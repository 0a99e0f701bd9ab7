using System.Text.RegularExpressions;
using Pelvedor.Collection;

namespace Pelvedor
{
	/// <summary>
	/// Fills a template's {Name} parameters with an item's values of those names.
	/// </summary>
	class DWStringWithParametersConverter
	{
		readonly string template;

		internal DWStringWithParametersConverter(string template)
		{
			this.template = template;
		}

		internal string Convert(ApplicationItem item)
		{
			return template == null ? null : Regex.Replace(template, @"\{([^{}]+)\}", m => item.Coalesce().GetValue<string>(m.Groups[1].Value, ""));
		}
	}
}
