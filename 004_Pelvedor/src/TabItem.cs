/*
 * Holds a tab's title, icon and tag in private fields, set through write-only properties.
 */
namespace Pelvedor
{
	public class TabItem
	{
		private string title;
		private string icon;
		private int tag;

		public TabItem ()
		{
		}

		public string Title { set{ title = value; } }
		public string Icon { set{ icon = value; } }
		public int Tag { set{ tag = value; } }
	}
}
