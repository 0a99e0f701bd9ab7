namespace Pelvedor
{
	/// <summary>
	/// A signed-in user with the settings chosen for them.
	/// </summary>
	class Player
	{
		internal AppSettings CurrentSettings { get; set; } = new AppSettings();
	}
}
