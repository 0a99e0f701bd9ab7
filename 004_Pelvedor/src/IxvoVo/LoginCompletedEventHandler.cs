namespace Pelvedor.IxvoVo
{
	/// <summary>
	/// Gets the end of MobileWebService.LoginAsync: its error, whether it was cancelled and its user state.
	/// </summary>
	public delegate void LoginCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
