namespace MitaDex
{
	/// <summary>
	/// Settings of the data-set helpers; Verbose lets DBHelper dump the tables it is given.
	/// </summary>
	internal static class AliceConstraints
	{
		internal static bool Verbose { get; set; }
	}
}
