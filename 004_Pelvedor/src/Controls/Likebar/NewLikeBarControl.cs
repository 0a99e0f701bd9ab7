using System;

namespace Pelvedor.Controls.Likebar
{
	/// <summary>
	/// The like bar of a detail's like field: its template and the image of what is liked, bound
	/// to an item.
	/// </summary>
	class NewLikeBarControl
	{
		internal string Template { get; set; }

		/// <summary>
		/// Asked for the address of the image of what is liked.
		/// </summary>
		internal event Func<NewLikeBarControl, string> GetImageUrl;

		internal ApplicationItem Item { get; private set; }

		internal string ImageUrl { get { return GetImageUrl == null ? null : GetImageUrl(this); } }

		internal void BindData(ApplicationItem item)
		{
			Item = item;
		}
	}
}
