using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A screen that opens with given data rows.
	/// </summary>
	internal interface ITemplateBase
	{
		void OpenWithData(IList<object> data, ref bool suppressCompletionHandleResult);
	}
}
