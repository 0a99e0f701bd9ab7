using System;
using System.Collections.Generic;
using System.Linq;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// The rows an item shows (ContentItems), fetched through the item's data source (its own,
	/// else its page's): a fetch replaces them and the item's screen in front shows them.
	/// </summary>
	class ApplicationItemDataManager
	{
		readonly ApplicationItem item;
		PersistentCachingStrategy cachingStrategy;

		internal ApplicationItemDataManager(ApplicationItem item)
		{
			this.item = item;
		}

		internal List<CMSListContent> ContentItems { get; set; } = new List<CMSListContent>();

		/// <summary>
		/// The addresses of the next and the previous page of rows; null when there is none.
		/// </summary>
		internal string LoadNextDataLocation { get; set; }

		internal string LoadPreviousDataLocation { get; set; }

		/// <summary>
		/// How the rows are kept on the device; set, the kept rows show and the rows are fetched.
		/// </summary>
		internal PersistentCachingStrategy CachingStrategy
		{
			get { return cachingStrategy; }
			set
			{
				cachingStrategy = value;
				var kept = value == null ? null : value.Load(CacheKey);
				if (kept != null)
					ContentItems = kept;
				UpdateValues();
			}
		}

		string CacheKey { get { return item.Id.ToString("N"); } }

		ApplicationItem DataSource
		{
			get
			{
				for (var current = item; current != null; current = current.Parent)
					if (current.DataSources != null && current.DataSources.Count > 0)
						return current.DataSources[0];
				return null;
			}
		}

		/// <summary>
		/// Fetches the rows afresh; then does done (on the main loop).
		/// </summary>
		internal void UpdateValues(Action done = null)
		{
			var source = DataSource;
			if (source == null) {
				Show();
				if (done != null)
					done();
				return;
			}
			var service = new AMWebservice(source.Name);
			service.OnSuccess += (sender, e) => {
				var rows = e.ResultData.TableDeserialize<CMSList>();
				ContentItems = rows == null ? new List<CMSListContent>() : rows.ToList();
				if (cachingStrategy != null)
					cachingStrategy.Save(CacheKey, ContentItems);
				Show();
				if (done != null)
					done();
			};
			service.OnFailure += (sender, e) => {
				Console.WriteLine("Content of {0} not fetched: {1}", item.Name, e.Exception == null ? null : e.Exception.Message);
				Show();
				if (done != null)
					done();
			};
			service.ExecuteAsync(new Dictionary<string, object>());
		}

		/// <summary>
		/// Fetches the page of rows after (or before) the shown ones and adds them.
		/// </summary>
		internal void LoadMoreData()
		{
			LoadPage(LoadNextDataLocation, rows => ContentItems.AddRange(rows));
		}

		internal void LoadMoreDataBackwards()
		{
			LoadPage(LoadPreviousDataLocation, rows => ContentItems.InsertRange(0, rows));
		}

		void LoadPage(string location, Action<List<CMSListContent>> add)
		{
			if (string.IsNullOrEmpty(location))
				return;
			var service = new AMWebservice(location);
			service.OnSuccess += (sender, e) => {
				var rows = e.ResultData.TableDeserialize<CMSList>();
				if (rows != null)
					add(rows.ToList());
				Show();
			};
			service.ExecuteAsync(new Dictionary<string, object>());
		}

		/// <summary>
		/// The id of the newest row (the largest); null when there are none.
		/// </summary>
		internal string GetYoungestItemChangeDate()
		{
			return ContentItems.Count == 0 ? null : ContentItems.Select(row => row.IdAsObject as string ?? string.Empty).Max();
		}

		/// <summary>
		/// Runs the widget's update once the rows are there (fetching them first when there are
		/// none yet).
		/// </summary>
		internal void TriggerAsync(DataTriggerAttribute trigger)
		{
			if (ContentItems.Count > 0)
				Application.AddToDilli(trigger.Run);
			else
				UpdateValues(trigger.Run);
		}

		/// <summary>
		/// The item's list in front shows the rows.
		/// </summary>
		void Show()
		{
			UIKit.UIApplication.SharedApplication.BeginInvokeOnMainThread(() => {
				var list = WidgetBase.CurrentPage as DataWidgetBase<CMSListContent>;
				if (list != null && list.Item == item)
					list.ShowListData(ContentItems, null, null);
			});
		}
	}
}
