namespace Pelvedor
{
	/// <summary>
	/// The lists' shared drawing tools.
	/// </summary>
	internal static class NSTool
	{
		/// <summary>
		/// Lets go of what a closed list drew with; the stand-in keeps nothing.
		/// </summary>
		internal static void cleanup ()
		{
		}
	}
}
