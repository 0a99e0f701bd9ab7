using System;

namespace Pelvedor.iOS.Controls
{
	/// <summary>
	/// A line chart of a field's values over time (from the source entity), between the two
	/// sliders' values; what the chart field of a detail shows.
	/// </summary>
	class StockTickerGraph
	{
		internal StockTickerGraph(string sourceEntity, string template, string minSliderName, string maxSliderName, CustomInformationCollection attributes, Guid itemId)
		{
			SourceEntity = sourceEntity;
			Template = template;
			MinSliderName = minSliderName;
			MaxSliderName = maxSliderName;
			ItemId = itemId;
		}

		internal string SourceEntity { get; private set; }
		internal string Template { get; private set; }
		internal string MinSliderName { get; private set; }
		internal string MaxSliderName { get; private set; }
		internal Guid ItemId { get; private set; }
	}
}
