using System.Collections.Generic;
using System.Linq;

namespace Pelvedor
{
	/// <summary>
	/// The fields of an app item or a content row: its name and its metadata (the values it holds,
	/// by key, in the order written).
	/// </summary>
	internal class ContentFields
	{
		readonly ApplicationItem item;
		readonly CMSListContent content;

		internal ContentFields(ApplicationItem item)
		{
			this.item = item;
		}

		internal ContentFields(CMSListContent content)
		{
			this.content = content;
		}

		internal string Name { get { return item != null ? item.Caption : content.Name; } }

		/// <summary>
		/// The values, by key, in the order written.
		/// </summary>
		internal List<KeyValuePair<string, object>> Metadata
		{
			get
			{
				if (item != null)
					return item.Properties.ToList();
				return content.FieldNames.Select(n => new KeyValuePair<string, object>(n, content[n])).ToList();
			}
		}

		internal void SetMetadataValueByKey(string key, object value)
		{
			if (item != null)
				item.Properties[key] = value;
			else
				content.SetProperty(key, value);
		}

		/// <summary>
		/// The row's shop fields.
		/// </summary>
		internal ShopContentFields ShopFields { get { return new ShopContentFields(content); } }

		internal void AddOrUpdateExtraData(string key, string value)
		{
			content[key] = value;
		}

		internal string GetMetadataValueByKey(string key)
		{
			return content[key]?.ToString();
		}

		/// <summary>
		/// The values as text, by field name.
		/// </summary>
		internal Dictionary<string, string> GetMetadataFieldValues()
		{
			return content.FieldNames.ToDictionary(n => n, n => content[n]?.ToString());
		}

		/// <summary>
		/// The product's price (its Price field, a number with a dot) in its currency (its Currency
		/// field, else the shop's).
		/// </summary>
		internal List<PriceValue> PriceValues
		{
			get
			{
				var prices = new List<PriceValue>();
				if (content["Price"] != null)
					prices.Add(new PriceValue { CurrencyShopId = content["Currency"]?.ToString() ?? Application.Context.GetCurrentCurrencyCode(), Amount = decimal.Parse(content["Price"].ToString(), System.Globalization.CultureInfo.InvariantCulture) });
				return prices;
			}
		}
	}
}
