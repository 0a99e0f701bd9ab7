using System;

namespace Pelvedor
{
	/// <summary>
	/// The part of the runtime a log line comes from.
	/// </summary>
	internal enum LogClass
	{
		Content,
	}
}
