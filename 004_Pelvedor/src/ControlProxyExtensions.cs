using Pelvedor.Scripting;

namespace Pelvedor
{
	/// <summary>
	/// Lets a screen show or hide a control through its proxy, as its scripts do.
	/// </summary>
	internal static class ControlProxyExtensions
	{
		internal static void SetVisible(this ControlProxy proxy, bool value)
		{
			proxy.SetVisibility(value);
		}
	}
}
