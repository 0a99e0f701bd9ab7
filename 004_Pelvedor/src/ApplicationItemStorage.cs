using System;
using System.Globalization;

namespace Pelvedor
{
	/// <summary>
	/// The item's settings a widget keeps, each read from and written to the item's property of
	/// the same name.
	/// </summary>
	class ApplicationItemStorage
	{
		readonly ApplicationItem item;

		internal ApplicationItemStorage(ApplicationItem item)
		{
			this.item = item;
		}

		bool GetBool(string name)
		{
			return string.Equals(item[name], "true", StringComparison.OrdinalIgnoreCase);
		}

		void SetBool(string name, bool value)
		{
			item[name] = value ? "true" : "false";
		}

		/// <summary>
		/// The item's data source, and the result another screen gave back for it.
		/// </summary>
		internal object DataSource { get { return item.Data.DataSource; } }

		internal object Result { get; set; }

		internal bool Scale { get { return GetBool("scale"); } set { SetBool("scale", value); } }

		internal string Layout { get { return item["layout"]; } set { item["layout"] = value; } }

		internal bool StripFirstImage { get { return GetBool("StripFirstImage"); } set { SetBool("StripFirstImage", value); } }

		internal bool ScaleSmart { get { return GetBool("scaleSmart"); } set { SetBool("scaleSmart", value); } }

		internal bool AllowsSelection { get { return GetBool("allowsSelection"); } set { SetBool("allowsSelection", value); } }

		internal bool IsNotSelectable { get { return GetBool("isNotSelectable"); } set { SetBool("isNotSelectable", value); } }

		/// <summary>
		/// The address of the document the rows are read from, when the app has it.
		/// </summary>
		internal string WebLocation { get { return item["WebLocation"]; } set { item["WebLocation"] = value; } }

		/// <summary>
		/// How many rows are shown (a number as text; all when not a number).
		/// </summary>
		internal string Quantity { get { return item["Quantity"]; } set { item["Quantity"] = value; } }

		/// <summary>
		/// The order older rows are paged in (a ComparisonResult).
		/// </summary>
		internal int ScrollBackDirection
		{
			get { int value; return int.TryParse(item["scroll-back-direction"], out value) ? value : 0; }
			set { item["scroll-back-direction"] = value.ToString(CultureInfo.InvariantCulture); }
		}

		/// <summary>
		/// The widget a row opens in; null when rows open nothing.
		/// </summary>
		internal string DetailWidget { get { return item["DetailWidget"]; } set { item["DetailWidget"] = value; } }

		/// <summary>
		/// The key of the widget setting the detail is lent.
		/// </summary>
		internal object DetailSource { get { return item["detailSource"]; } set { item["detailSource"] = value as string; } }
	}
}
