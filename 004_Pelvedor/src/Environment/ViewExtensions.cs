using UIKit;

namespace Environment
{
	internal static class ViewExtensions
	{
		/// <summary>
		/// Has each view placed by its layout rather than by its autoresizing mask; the same views
		/// are returned, ready to be a layout's subviews.
		/// </summary>
		public static T[] AssignTranslatesConstraints<T>(this T[] views) where T : UIView
		{
			foreach (var view in views)
				view.TranslatesAutoresizingMaskIntoConstraints = false;
			return views;
		}
	}
}
