using System;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// The rows of the push inbox (widget Pushberichten): the messages the device received.
	/// </summary>
	[DataConnector("Pushberichten")]
	[Preserve(AllMembers = true)]
	internal class PushBerichtenDataConnector : DataConnector<IDataSource>
	{
		protected override IDataSource MakeDataSource(ApplicationItem properties)
		{
			return new PushMessagesDataSource();
		}
	}
}
