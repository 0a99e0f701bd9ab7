using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// Turns the values of the app's definition into what the screens use.
	/// </summary>
	internal static class EvaluateHelper
	{
		/// <summary>
		/// The colour of a layout colour name or a #code; null when the value is neither.
		/// </summary>
		internal static UIColor CreateUIColor(string value)
		{
			string hex;
			if (value != null && LayoutDefinition.ColorMap != null && LayoutDefinition.ColorMap.TryGetValue(value, out hex))
				value = hex;
			return ColorUtility.ColorFromHex(value);
		}
	}
}
