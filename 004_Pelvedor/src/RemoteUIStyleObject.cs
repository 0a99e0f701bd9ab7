using CoreGraphics;

namespace Pelvedor
{
	/// <summary>
	/// One style object of the remote style sheet: where its view is placed.
	/// </summary>
	class RemoteUIStyleObject
	{
		internal CGRect Frame { get; set; }
	}
}
