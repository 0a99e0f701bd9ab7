namespace Pelvedor.Services
{
	/// <summary>
	/// The answer of a call of the app's REST API: its value and, when it failed, why.
	/// </summary>
	internal class Status
	{
		internal bool Val { get; set; }

		internal string Error { get; set; }
	}
}
