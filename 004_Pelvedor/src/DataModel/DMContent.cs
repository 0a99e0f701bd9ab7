using Newtonsoft.Json.Linq;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// The content of a data-model action: the row as JSON.
	/// </summary>
	internal class DMContent
	{
		internal JToken Item { get; set; }
	}
}
