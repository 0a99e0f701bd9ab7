using System.Collections.ObjectModel;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// What a field shows of its item: the places of a map, a chart (its source entity, template
	/// and sliders) and a like bar.
	/// </summary>
	class FieldItemSettings
	{
		internal ObservableCollection<Controls.MapItems.IMapItem> MapItems { get; set; }
		internal iOS.Controls.StockTickerGraph StockTickerGraph { get; set; }
		internal string HasSourceEntity { get; set; }
		internal string Template { get; set; }
		internal string HasMinSliderName { get; set; }
		internal string HasMaxSliderName { get; set; }
		internal Controls.Likebar.NewLikeBarControl LikeBarControl { get; set; }
	}
}
