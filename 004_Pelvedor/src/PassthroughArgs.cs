using System;
using Foundation;

namespace Pelvedor
{
	/// <summary>
	/// The object a segue hands to the screen it opens, with the type it is to be read as.
	/// </summary>
	class PassthroughArgs : NSObject
	{
		internal object Item { get; }

		internal Type ItemType { get; }

		internal PassthroughArgs(object item, Type itemType)
		{
			Item = item;
			ItemType = itemType;
		}
	}
}
