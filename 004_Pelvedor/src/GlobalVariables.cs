namespace Pelvedor
{
	/// <summary>
	/// Look values shared by the app's own buttons: the corner rounding and the border width, in
	/// points.
	/// </summary>
	internal static class GlobalVariables
	{
		internal const float BorderRounding = 10f;
		internal const float BorderWidth = 1f;
	}
}
