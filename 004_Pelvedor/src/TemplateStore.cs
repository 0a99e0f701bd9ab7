namespace Pelvedor
{
	/// <summary>
	/// Layout templates the widgets share.
	/// </summary>
	internal static class TemplateStore
	{
		/// <summary>
		/// The checkout's footer: the total of the cart (the element's attribute total).
		/// </summary>
		internal const string CheckoutTemplate = "<container direction=\"vertical\" margin=\"3\"><label value=\"{element:total}\" fontsize=\"16\" bold=\"1\" ### /></container>";
	}
}
