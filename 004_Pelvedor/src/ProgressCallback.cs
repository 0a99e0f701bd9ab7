namespace Pelvedor
{
	/// <summary>
	/// Reports the progress of a long running job: a percentage and a message for the user.
	/// </summary>
	internal delegate void ProgressCallback(int percentage, string message);
}
