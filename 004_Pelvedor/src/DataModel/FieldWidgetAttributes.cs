namespace Pelvedor.DataModel
{
	/// <summary>
	/// A field's settings of the widget: hidden, shown as an image only, the kind of view it is
	/// (e.g. "like", "stocktickergraph") and its template.
	/// </summary>
	class FieldWidgetAttributes
	{
		internal bool? HideField { get; set; }
		internal bool? ImageOnly { get; set; }
		internal string ParsedType { get; set; }
		internal string Template { get; set; }
	}
}
