using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The style sheet sent by the portal: the style objects of the screens by id
	/// (e.g. "QRScannerViewController_FloatingFrameImage").
	/// </summary>
	class RemoteUIStyleSheet
	{
		internal static RemoteUIStyleSheet Instance { get; } = new RemoteUIStyleSheet();

		internal Dictionary<string, RemoteUIStyleObject> Id2ObjectDictionary { get; } = new Dictionary<string, RemoteUIStyleObject>();
	}
}
