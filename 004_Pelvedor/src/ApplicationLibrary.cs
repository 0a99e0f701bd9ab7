namespace Pelvedor
{
	internal class ApplicationLibrary
	{
		/// <summary>
		/// The classes of the application: its assembly and the library items registered besides it.
		/// </summary>
		internal ClassLibrary Classes { get; } = new ClassLibrary(typeof(ApplicationLibrary).Assembly);
	}
}
