namespace Pelvedor.SollevanUsage
{
	/// <summary>
	/// Gets the end of UsageWebService.GetContentUpdateAsync: its error, whether it was cancelled and its user state.
	/// </summary>
	public delegate void GetContentUpdateCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
