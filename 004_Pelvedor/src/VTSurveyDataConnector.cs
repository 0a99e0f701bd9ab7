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
	}
}
