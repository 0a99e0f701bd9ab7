namespace Pelvedor
{
	/// <summary>
	/// The look of a busy view's indicator.
	/// </summary>
	enum ActivityIndicatorViewStyle
	{
		Gray,
		White,
		WhiteLarge
	}
}
