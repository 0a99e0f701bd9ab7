using System;

namespace Pelvedor
{
	internal enum VisibilityMode
	{
		OnlyWithDataItem,
		OnlyWithoutDataItem,
	}
}
