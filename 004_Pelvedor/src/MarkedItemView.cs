namespace Pelvedor
{
	/// <summary>
	/// An image view that marks its item, e.g. as nationally distributed.
	/// </summary>
	internal class MarkedItemView : DWImageView
	{
		/// <summary>
		/// Whether the item shown is marked as distributed.
		/// </summary>
		internal bool Distributes { get; set; }
	}
}
