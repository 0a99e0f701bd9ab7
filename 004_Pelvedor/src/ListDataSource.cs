using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The items of a list widget, fetched by DataFetch: set, it fetches the items once the widget
	/// has taken the source, and shows them with the title and detail of each row.
	/// </summary>
	internal class ListDataSource<T> : DataSource<T>
	{
		readonly DataWidgetBase<T> controller;
		readonly Func<T, string> resolveTitle;
		readonly Func<T, string> resolveDetail;
		ResolveDataSource<List<T>, T> dataFetch;

		internal ListDataSource(DataWidgetBase<T> controller, Func<T, string> resolveTitle = null, Func<T, string> resolveDetail = null)
		{
			this.controller = controller;
			this.resolveTitle = resolveTitle;
			this.resolveDetail = resolveDetail;
			Controller = controller;
		}

		/// <summary>
		/// Gets the items; it is given the items held now.
		/// </summary>
		internal ResolveDataSource<List<T>, T> DataFetch
		{
			set
			{
				dataFetch = value;
				controller.BeginInvokeOnMainThread(Fetch);
			}
		}

		/// <summary>
		/// A failed fetch leaves the list empty.
		/// </summary>
		void Fetch()
		{
			IList<T> items;
			try
			{
				items = dataFetch(this.ToList()) ?? new List<T>();
			}
			catch (Exception ex)
			{
				Log.Error("ListDataSource: {0}", ex.Message);
				items = new List<T>();
			}
			Clear();
			foreach (var item in items)
				Add(item);
			controller.ShowListData(this, resolveTitle, resolveDetail);
		}

		/// <summary>
		/// The items held now.
		/// </summary>
		internal IList<T> Data
		{
			get { return this; }
		}

		/// <summary>
		/// Fetches the items again.
		/// </summary>
		internal void UpdateData(bool reset)
		{
			controller.BeginInvokeOnMainThread(Fetch);
		}
	}
}
