using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// The value a lookup stands for: the text shown for it (a row's field value), or that text
	/// marked up, and the row it was picked from.
	/// </summary>
	internal class LookupValue
	{
		/// <summary>
		/// The value of the picked row's lookup field, shown as text.
		/// </summary>
		internal dynamic Text { get; set; }

		/// <summary>
		/// The text marked up; when set it is shown instead of Text.
		/// </summary>
		internal NSAttributedString AttributeText { get; set; }

		/// <summary>
		/// The row the value was picked from; null until one is picked.
		/// </summary>
		internal CMSListContent RootContent { get; set; }
	}
}
