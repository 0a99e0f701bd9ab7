using System;

namespace Pelvedor
{
	/// <summary>
	/// How a change of the data ended.
	/// </summary>
	internal enum ResultCode
	{
		Succeeded,
		Failed
	}
}
