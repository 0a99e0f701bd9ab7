using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// How a screen is built: the keys of the settings its parts show, in the order they are laid
	/// out.
	/// </summary>
	internal class ScreenSettings
	{
		internal List<string> ParentSettingsKeys { get; } = new List<string> ();
	}
}
