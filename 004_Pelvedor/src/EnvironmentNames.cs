namespace Pelvedor
{
	/// <summary>
	/// The deployments the runtime can run against.
	/// </summary>
	internal enum EnvironmentNames
	{
		Development,
		Test,
		Accept,
		Production
	}
}
