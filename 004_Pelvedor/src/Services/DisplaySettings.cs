using Pelvedor.Widgets.Login;

namespace Pelvedor.Services
{
	/// <summary>
	/// How the app's screens are shown.
	/// </summary>
	internal class DisplaySettings
	{
		internal LoginAppearance LoginAppearance { get; set; }
	}
}
