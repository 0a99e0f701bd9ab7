namespace Pelvedor
{
	/// <summary>
	/// The platform side of SystemInfo: stores settings, starts up and reports the screen size in pixels.
	/// </summary>
	interface ISystemInfoProvider
	{
		void Startup();

		void SaveSetting(string name, string value);

		void ScreenResolution(out int width, out int height);
	}
}
