namespace Pelvedor.IxvoVo
{
	/// <summary>
	/// Gets the end of MobileWebService.GetDesignerInfoAsync: its error, whether it was cancelled and its user state.
	/// </summary>
	public delegate void GetDesignerInfoCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
