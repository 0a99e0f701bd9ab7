namespace Pelvedor.Widgets
{
	/// <summary>
	/// The settings of a loyalty programme item (widget LoyaltySetup): the programme a customer
	/// joins.
	/// </summary>
	internal class LoyaltySetup
	{
		internal LoyaltySetup(ApplicationItem item)
		{
			ProgrammeId = item["ProgrammeId"];
			Name = item.Caption;
		}

		internal string ProgrammeId { get; private set; }

		internal string Name { get; private set; }
	}
}
