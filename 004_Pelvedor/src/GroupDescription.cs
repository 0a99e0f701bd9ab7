using System;
using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// How a list groups its rows: by the key each row gives, under the fields named.
	/// </summary>
	internal class GroupDescription
	{
		internal IList<string> Fields { get; private set; }
		internal int Index { get; private set; }
		internal Func<CMSListContent, string> KeyOf { get; private set; }

		internal static GroupDescription Create(IList<string> fields, int index, Func<CMSListContent, string> keyOf)
		{
			return new GroupDescription { Fields = fields, Index = index, KeyOf = keyOf };
		}
	}
}
