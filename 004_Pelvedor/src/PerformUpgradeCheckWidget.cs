namespace Pelvedor
{
	/// <summary>
	/// The widget that checks an upgrade code; its name is the one the usage service is
	/// registered under.
	/// </summary>
	static class PerformUpgradeCheckWidget
	{
		internal const string MagicWidgetName = "PerformUpgradeCheck";
	}
}
