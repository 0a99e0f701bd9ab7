using UIKit;

namespace Environment
{
	/// <summary>
	/// The style the loyalty card screens draw their own views in.
	/// </summary>
	internal class NativeStyleContext
	{
		internal static NativeStyleContext Current { get; } = new NativeStyleContext();

		internal UIFont DefaultFont { get { return UIFont.SystemFontOfSize(15); } }

		internal UIColor DefaultColorText { get { return UIColor.Black; } }

		/// <summary>
		/// Layout weights of a row's parts.
		/// </summary>
		internal enum DefaultValues
		{
			LayoutWeightLight = 1,
		}
	}
}
