namespace Pelvedor
{
	/// <summary>
	/// The splash image of an item, such as an "InboundPhoneGap" item.
	/// </summary>
	internal class SplashScreenImage
	{
		/// <summary>
		/// The type of the item the image belongs to.
		/// </summary>
		internal string Type { get; set; }
	}
}
