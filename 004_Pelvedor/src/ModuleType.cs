namespace Pelvedor
{
	/// <summary>
	/// The part of the runtime an application item or a job belongs to.
	/// </summary>
	internal enum ModuleType
	{
		Ui,
		Services
	}
}
