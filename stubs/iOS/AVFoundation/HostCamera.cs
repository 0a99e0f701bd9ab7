// Stand-in of the device's camera: it sees nothing until the host's input shows it a code (`scan TEXT`); then
// whatever is scanning (a barcode scanner view) gets the code's text. With nothing scanning the code is not seen.
using System;

namespace AVFoundation
{
	public static class HostCamera
	{
		public static event Action<string> CodeSeen;

		internal static string Scan (string text)
		{
			if (string.IsNullOrEmpty (text))
				return "scan TEXT (the text of the code the camera sees)";
			var seen = CodeSeen;
			if (seen == null)
				return "Nothing on the screen is scanning.";
			seen (text);
			return null;
		}
	}
}
