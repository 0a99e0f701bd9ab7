using System.Linq;
using System.Threading.Tasks;
using Pelvedor.Services;
using Pelvedor.Services.IOS;
using UIKit;

namespace Pelvedor
{
	/// <summary>
	/// The split screen of a tablet: a list beside the detail of the item chosen.
	/// </summary>
	internal class AMSplitViewController : UIViewController
	{
		/// <summary>
		/// Opens the page that carries the tag, coming from the screen of the reference key.
		/// </summary>
		internal static Task ShowViewController(string referenceKey, string tag)
		{
			var page = ContextService.Context.GetApplicationOrNull()?.Items.FirstOrDefault(i => i[TagList.Tag] == tag);
			if (page != null)
				UIManager.NavigateTo(page.Id);
			return Task.CompletedTask;
		}

		/// <summary>
		/// Shows the list's detail again in place of the screen shown over it.
		/// </summary>
		internal void SwitchDetailController()
		{
			UIManager.Pop(null, true);
		}
	}
}
