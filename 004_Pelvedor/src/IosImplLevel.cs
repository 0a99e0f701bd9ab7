namespace Pelvedor
{
	/// <summary>
	/// The display ids under which connectors of this platform register, by how far the
	/// platform implements the display.
	/// </summary>
	internal static class IosImplLevel
	{
		internal const int None = 0;

		internal const int Advanced = 2;
	}
}
