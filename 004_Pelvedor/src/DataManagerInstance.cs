using System.Linq;

using Pelvedor.DataModel;
using Pelvedor.Widgets.DataList;

namespace Pelvedor
{
	/// <summary>
	/// The content the screens show: the CMS list of an item, from its web service at the portal
	/// or from the item itself.
	/// </summary>
	internal class DataManagerInstance
	{
		/// <summary>
		/// The rows of the item: its web service's answer (kept by the data service, so shown
		/// offline too), else the records of its lists and its children. An answer that cannot be
		/// had gives the item's own rows.
		/// </summary>
		internal CMSList GetCMSList(ApplicationItem item)
		{
			var list = new CMSList();
			if (item == null)
				return list;
			var webService = new DLSettings(item).WebService;
			if (webService != null)
			{
				var data = Pelvedor.IoC.ServiceLocator.Get<Pelvedor.Services.IExternalCMSDataService>().Execute(webService, false);
				var rows = data == null ? null : data.TableDeserialize<CMSList>();
				if (rows != null)
				{
					list.AddRange(rows.Where(r => r != null));
					return list;
				}
			}
			list.AddRange(DLSettings.LoadData(item));
			return list;
		}

		/// <summary>
		/// Whether the item's submenu may open no more screens: its property SubmenuLimit is the
		/// number of its children that may be opened, and its visible children are more.
		/// </summary>
		internal bool SubmenuLimitReached(ApplicationItem item)
		{
			int limit;
			if (item == null || item.Children == null || !int.TryParse(item["SubmenuLimit"], out limit))
				return false;
			return item.Children.Count(c => c.Visible) > limit;
		}

	}
}
