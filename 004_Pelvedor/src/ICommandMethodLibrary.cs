namespace Pelvedor
{
	/// <summary>
	/// A class whose attributed methods can be called as commands by name.
	/// </summary>
	internal interface ICommandMethodLibrary
	{
		ExposureLevel LevelOfExposure { get; }

		string Name { get; }

		void Initialize();
	}
}
