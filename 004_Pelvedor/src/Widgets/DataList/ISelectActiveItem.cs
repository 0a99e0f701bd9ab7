using UIKit;
using CoreAnimation;

using Pelvedor.Services;
using Pelvedor;
using Pelvedor.Controls;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// Implemented by lists that can select an item on request; NoInlining keeps each call a real
	/// method call.
	/// </summary>
	internal interface ISelectActiveItem
	{
		/// <summary>
		/// Selects the specified item and fires a selection event in partial multiple.
		/// </summary>
		/// <param name="item">Item.</param>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void SelectItem(CMSListContent item);
	}	
}
