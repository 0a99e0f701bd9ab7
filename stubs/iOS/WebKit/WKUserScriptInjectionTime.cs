// Stand-in of the iOS SDK: when a user script is injected into a page.
namespace WebKit
{
	public enum WKUserScriptInjectionTime : long
	{
		AtDocumentStart = 0,
		AtDocumentEnd = 1
	}
}
