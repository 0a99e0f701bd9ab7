using Pelvedor.Controls;
using Pelvedor.DataModel;
using UIKit;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	public class SettingsBuilder
	{
		/// <summary>
		/// Sets the cached values now and copies them to the built instance again whenever the
		/// user's fields change.
		/// </summary>
		private static void BindUserToLayout(LayoutTemplate layout, ApplicationUser user)
		{
			LayoutTemplate layoutInstance = null;

			layout.DefaultFieldValues = user.CachedFieldValues;

			layout.Update(null, (t) =>
			{
				layoutInstance = t;
			});

			// The handler is never removed, so the user keeps this layout alive.
			user.OnFieldUpdate += (sender, e) =>
			{
				UIApplication.SharedApplication.InvokeOnMainThread(() =>
				{
					// The update is applied on the main thread and only when the cached values are
					// a different object.
					if (layoutInstance != null && layoutInstance.DefaultFieldValues != user.CachedFieldValues)
						layoutInstance.DefaultFieldValues = user.CachedFieldValues;
				});
			};
		}
	}
}
