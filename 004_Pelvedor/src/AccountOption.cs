namespace Pelvedor
{
	/// <summary>
	/// Whether the users of an app must, may or never log in.
	/// </summary>
	internal enum AccountOption
	{
		Never,
		Optional,
		Required
	}
}
