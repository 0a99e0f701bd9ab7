using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The app's stories: the application loaded, and the screen stack a widget is shown in.
	/// </summary>
	internal static class Stories
	{
		internal static ApplicationInfo CurrentStory()
		{
			return IoC.ServiceLocator.Get<ApplicationContext>()?.Application;
		}

		internal static UIViewController StoryboardForItem(WidgetBase widget)
		{
			return widget.NavigationController ?? (UIViewController)widget;
		}
	}
}
