// Stand-in of the iOS SDK: an item handed back by an app extension; keeps what is set.
namespace Foundation
{
	public class NSExtensionItem : NSObject
	{
		public virtual NSAttributedString AttributedTitle { get; set; }
		public virtual NSAttributedString AttributedContentText { get; set; }
		public virtual NSDictionary UserInfo { get; set; }
	}
}
