// Stand-in of the Valvonix library's common tools (outside code no package serves): only what the
// project's code calls.
namespace Valvonix
{
	internal class CommonTools
	{
		internal static CommonTools Instance { get; } = new CommonTools();

		/// <summary>
		/// The value made; the default when making it throws.
		/// </summary>
		internal T TryCatch<T>(System.Func<T> make)
		{
			try {
				return make();
			} catch (System.Exception ex) {
				System.Console.WriteLine(ex.Message);
				return default(T);
			}
		}
	}
}
