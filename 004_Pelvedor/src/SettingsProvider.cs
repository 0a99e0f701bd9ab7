using System;

namespace Pelvedor
{
	/// <summary>
	/// The voting settings of the application (its settings VotePinDemoMode and VotePinDemoCode).
	/// </summary>
	static class SettingsProvider
	{
		/// <summary>
		/// Whether the surveys of the demo code are shown instead of those of an item's PIN.
		/// </summary>
		internal static bool IsVotePinDemoMode()
		{
			return string.Equals(ConfigManager.GetValueForKey("VotePinDemoMode"), "true", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// The PIN used in demo mode.
		/// </summary>
		internal static string GetVotePinDemoCode()
		{
			return ConfigManager.GetValueForKey("VotePinDemoCode");
		}
	}
}
