using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// The rows an item or row refers to.
	/// </summary>
	internal class References : List<CMSListContent>
	{
	}
}
