// Stand-in of the Valvonix library's common tools (outside code no package serves): only what the
// project's code calls.
namespace Valvonix
{
	internal class CommonTools
	{
	}
}
