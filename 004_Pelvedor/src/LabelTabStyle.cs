namespace Pelvedor
{
	/// <summary>
	/// The look of the tabs of a LabelTabScrollView: a bar under the selected title, rounded
	/// buttons, or button images.
	/// </summary>
	internal enum LabelTabStyle
	{
		Lines,
		Rond,
		Button
	}
}
