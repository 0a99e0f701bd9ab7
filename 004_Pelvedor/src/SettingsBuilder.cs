using Pelvedor.Controls;
using Pelvedor.DataModel;
using UIKit;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	public class SettingsBuilder
	{
		/// <summary>
		/// The group the rows are asked for; all groups when null.
		/// </summary>
		internal string TargetListName { get; set; }

		/// <summary>
		/// The rows of the settings screen, in groups: the user's (name, e-mail, level) and the
		/// app's (name, version); only the target group when one is named.
		/// With includeEmpty, rows without a value are kept too.
		/// </summary>
		internal System.Collections.Generic.List<SettingsRows> GenerateRows(bool includeEmpty, string category)
		{
			var user = ApplicationUser.CurrentApplicationUser;
			var userRows = new SettingsRows("Gebruiker");
			if (user != null) {
				userRows.Add(new SettingsRow("Naam", user.FullName, category));
				userRows.Add(new SettingsRow("E-mail", user.EmailAddress, category));
				userRows.Add(new SettingsRow("Niveau", user.LevelAsString, category));
			}
			var appRows = new SettingsRows("App");
			var app = ApplicationInfo.Current ?? TheApp.Current?.Info;
			if (app != null) {
				appRows.Add(new SettingsRow("Naam", app.Name, category));
				appRows.Add(new SettingsRow("Versie", app.Version.ToString(), category));
			}
			var groups = new System.Collections.Generic.List<SettingsRows> { userRows, appRows };
			if (!includeEmpty)
				foreach (var group in groups)
					group.RemoveAll(r => string.IsNullOrEmpty(r.GetField("value")));
			if (TargetListName != null)
				groups.RemoveAll(g => g.Title != TargetListName);
			return groups;
		}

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
