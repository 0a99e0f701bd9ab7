namespace Pelvedor
{
	/// <summary>
	/// Keys of the texts screens translate (WidgetBase.TranslateText); each key is also its default text.
	/// </summary>
	internal static class TextKeys
	{
		internal const string PICKAUTHORIZEDTWITTER = "Twitter account";
		internal const string CHOOSEACCOUNT = "Choose an account";
	}
}
