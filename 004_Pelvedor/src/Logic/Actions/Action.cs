using System.Collections.Generic;

namespace Pelvedor.Logic.Actions
{
	/// <summary>
	/// The logic action an application item runs: the arguments it hands to the item it opens.
	/// </summary>
	internal class Action
	{
		internal List<MemberInit> Args { get; set; }
	}
}
