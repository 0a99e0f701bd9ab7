using Pelvedor.Services;

namespace Pelvedor
{
	/// <summary>
	/// The menu row an application item is opened from: where its property Route sends it.
	/// </summary>
	class MenuItem
	{
		readonly ApplicationItem item;

		internal MenuItem(ApplicationItem item)
		{
			this.item = item;
		}

		/// <summary>
		/// The item named by the item's property Route; null when it names none.
		/// </summary>
		internal ApplicationItem Route
		{
			get
			{
				var name = item["Route"];
				var app = ContextService.Context.GetApplicationOrNull();
				if (string.IsNullOrEmpty(name) || app == null || app.Items == null)
					return null;
				return app.Items.Find(i => i.Name == name);
			}
		}
	}
}
