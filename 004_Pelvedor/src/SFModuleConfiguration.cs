namespace Pelvedor
{
	/// <summary>
	/// The configuration of a Salesforce widget's item: its connection to Salesforce.
	/// </summary>
	class SFModuleConfiguration : ModuleConfiguration
	{
		internal SFModuleConfiguration(ApplicationItem item) : base(item)
		{
			Connection = new SFConnection(item);
		}

		internal SFConnection Connection { get; private set; }
	}
}
