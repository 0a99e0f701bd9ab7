/*
 * Feeds a table from data split into sections, each a list of items with a header value.
 * ReloadData keeps the sections and flattens their items, in section order, into the base source's
 * _list. The write-only handler properties store the delegates that build header and footer views,
 * titles and heights.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UIKit;
using CoreGraphics;
using Foundation;
using CoreAnimation;
using ObjCRuntime;

namespace Pelvedor
{
	/// <summary>
	/// Pairs a section's items with the value its header is built from.
	/// </summary>
	class SectionTableViewData<T, THeader>
	{
		public IList<T> Items;
		public THeader Header;

		public SectionTableViewData(IList<T> items, THeader header)
		{
			this.Items = items;
			this.Header = header;
		}
	}

	class SectionTableViewAdapter<T, THeader, TCell> : TableViewSource<T, TCell> where TCell : UITableViewCell
	{
		private IList<SectionTableViewData<T, THeader>> datasource;
		public String[] SectionListAlphabetical;

		private CreateViewForHeaderDelegate createViewForHeaderHandler;
		private CreateViewForFooterDelegate createViewForFooterHandler;
		private GetTitleForHeaderDelegate getTitleForHeaderHandler;
		private GetTitleForFooterDelegate getTitleForFooterHandler;
		private HeightForHeaderDelegate getHeightForHeaderHandler;
		private HeightForFooterDelegate getHeightForFooterHandler;

		#region Public properties
		public IList<SectionTableViewData<T, THeader>> DataSource
		{
			get { return this.datasource; }
		}
		#endregion

		#region TableView 

		public override void DoDrawCell (UITableViewCell cell, NSIndexPath indexPath)
		{
		}

		#endregion

		/// <summary>
		/// Header delegates also receive the section's header value; footer delegates get only the
		/// section number and the table.
		/// </summary>
		internal delegate UIView CreateViewForHeaderDelegate(nint section, UITableView tableView, THeader sectionItem); 
		public CreateViewForHeaderDelegate CreateViewForHeaderHandler
		{
			set { this.createViewForHeaderHandler = value; }
		}

		internal delegate UIView CreateViewForFooterDelegate(nint section, UITableView tableView);
		public CreateViewForFooterDelegate CreateViewForFooterHandler
		{
			set { this.createViewForFooterHandler = value; }
		}

		internal delegate string GetTitleForHeaderDelegate(nint section, UITableView tableView, THeader sectionItem);
		public GetTitleForHeaderDelegate GetTitleForHeaderHandler
		{
			set { this.getTitleForHeaderHandler = value; }
		}

		internal delegate string GetTitleForFooterDelegate(nint section, UITableView tableView);
		public GetTitleForFooterDelegate GetTitleForFooterHandler
		{
			set { this.getTitleForFooterHandler = value; }
		}

		internal delegate nfloat HeightForHeaderDelegate(UITableView tableView, nint section, THeader header);
		public HeightForHeaderDelegate GetHeigtForHeaderHandler
		{
			set { this.getHeightForHeaderHandler = value; }
		}

		internal delegate nfloat HeightForFooterDelegate(UITableView tableView, nint section);
		public HeightForFooterDelegate GetHeigtForFooterHandler
		{
			set { this.getHeightForFooterHandler = value; }
		}

		public void ReloadData(IList<SectionTableViewData<T, THeader>> data)
		{
			this.datasource = data;
			// Sections [a, b] and [c] give _list [a, b, c]. The list is a new copy, so later
			// changes to a section's Items need another ReloadData; a null data or a null Items
			// list throws.
			this._list = (from temp in data select temp.Items).SelectMany<IList<T>, T>(temp => temp).ToList();
		}

	}
}
