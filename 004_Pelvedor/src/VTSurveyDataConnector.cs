using System;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// The "Voting" name in the attribute and the base constructor are kept identical.
	/// </summary>
	[DataConnector("Voting")]
	[Foundation.Preserve(AllMembers = true)]
	class VTSurveyDataConnector : DataConnector<IDataSource>
	{
			public VTSurveyDataConnector():base("Voting")
			{
			}

			/// <summary>
			/// The surveys of the item's PIN (the demo code in demo mode, as the survey list reads them)
			/// come from the web call of the connector's name; each item keeps its own file.
			/// </summary>
			protected override IDataSource MakeDataSource(ApplicationItem properties)
			{
				var pin = SettingsProvider.IsVotePinDemoMode() ? SettingsProvider.GetVotePinDemoCode() : properties.Content["PIN"];
				return new WebcallDataSource(() => ConnectorName + "?PIN=" + Uri.EscapeDataString(pin ?? ""), ConnectorName, ConnectorName + "_" + properties.Id + ".xml");
			}
	}
}
