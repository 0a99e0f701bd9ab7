namespace Pelvedor.IxvoVo
{
	/// <summary>
	/// Gets the end of MobileWebService.PelvedorMethodAsync: its error, whether it was cancelled and its user state.
	/// </summary>
	public delegate void PelvedorMethodCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
