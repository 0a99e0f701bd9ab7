namespace Pelvedor.Widgets.Login
{
	/// <summary>
	/// How the log-in screens are laid out.
	/// </summary>
	internal enum LoginAppearance
	{
		Default,
		Compact,
	}
}
