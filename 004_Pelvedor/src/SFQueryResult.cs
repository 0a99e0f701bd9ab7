using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The records a Salesforce query found.
	/// </summary>
	class SFQueryResult
	{
		internal List<SFObject> Records { get; set; } = new List<SFObject>();
	}
}
