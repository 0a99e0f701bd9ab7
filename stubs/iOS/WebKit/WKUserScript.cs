// Stand-in of the iOS SDK: a script a web view's pages get; it keeps its source and when it is injected. There is no
// web engine here, so it is never run.
using Foundation;

namespace WebKit
{
	public class WKUserScript : NSObject
	{
		public WKUserScript (NSString source, WKUserScriptInjectionTime injectionTime, bool isForMainFrameOnly)
		{
			Source = source;
			InjectionTime = injectionTime;
			IsForMainFrameOnly = isForMainFrameOnly;
		}

		public virtual NSString Source { get; }
		public virtual WKUserScriptInjectionTime InjectionTime { get; }
		public virtual bool IsForMainFrameOnly { get; }
	}
}
