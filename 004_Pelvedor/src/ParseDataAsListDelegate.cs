using System;

namespace Pelvedor
{
	/// <summary>
	/// Turns downloaded data into a list of objects.
	/// </summary>
	internal delegate object ParseDataAsListDelegate (object data);
}
