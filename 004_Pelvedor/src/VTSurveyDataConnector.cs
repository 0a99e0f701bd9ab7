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
			/// The surveys come from the web call of the connector's name; each item keeps its own file.
			/// </summary>
			protected override IDataSource MakeDataSource(ApplicationItem properties)
			{
				return new WebcallDataSource(() => ConnectorName, ConnectorName, ConnectorName + "_" + properties.Id + ".xml");
			}
	}
}
