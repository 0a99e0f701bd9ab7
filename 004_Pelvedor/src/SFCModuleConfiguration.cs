namespace Pelvedor
{
	/// <summary>
	/// The configuration of a Salesforce Chatter item: its connection to Salesforce, whose
	/// connector is the feed's.
	/// </summary>
	class SFCModuleConfiguration : SFModuleConfiguration
	{
		internal SFCModuleConfiguration(ApplicationItem item) : base(item)
		{
		}
	}
}
