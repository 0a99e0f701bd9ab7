namespace Pelvedor.Scripting
{
	/// <summary>
	/// Gives the app's scripts the item shown: the scripting object its identifier is set on.
	/// </summary>
	internal class ApplicationItemScriptingProvider
	{
		internal ApplicationItemScriptingObject ScriptingObject { get; } = new ApplicationItemScriptingObject();
	}
}
