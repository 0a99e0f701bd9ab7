namespace Pelvedor.Scripting
{
	/// <summary>
	/// The scripts' object of the item shown: its result is the identifier of the item last shown.
	/// </summary>
	internal class ApplicationItemScriptingObject
	{
		internal string Result { get; private set; }

		internal void SetResult(string result)
		{
			Result = result;
		}
	}
}
