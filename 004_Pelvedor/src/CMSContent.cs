using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A piece of content: its kind (ITF), the template it was made from, the commands that act on
	/// it and the contents it holds.
	/// </summary>
	internal class CMSContent
	{
		internal ITF ITF { get; set; }

		internal CMSContent Template { get; set; }

		internal List<object> AutomationCommand { get; set; } = new List<object>();

		internal List<CMSContent> Content { get; set; } = new List<CMSContent>();

		/// <summary>
		/// A copy with lists of its own, whose values are not resolved again.
		/// </summary>
		internal CMSContent CloneWithoutResolve()
		{
			var copy = (CMSContent)MemberwiseClone();
			copy.AutomationCommand = new List<object>(AutomationCommand);
			copy.Content = new List<CMSContent>(Content);
			return copy;
		}
	}
}
