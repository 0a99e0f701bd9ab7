namespace Pelvedor.Shop.Services
{
	/// <summary>
	/// The settings of the loyalty card participation item (widget CCParticipation).
	/// </summary>
	internal class CCParticipationSetting
	{
		internal const string WidgetTypeName = "CCParticipation";

		internal CCParticipationSetting(ApplicationItem item)
		{
			SearchHeaderText = item["SearchHeaderText"];
		}

		/// <summary>
		/// The text above the list of customers.
		/// </summary>
		internal string SearchHeaderText { get; private set; }
	}
}
