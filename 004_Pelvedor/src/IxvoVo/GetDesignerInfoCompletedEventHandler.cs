namespace Pelvedor.IxvoVo
{
	/// <summary>
	/// Gets the end of MobileWebService.GetDesignerInfoAsync: the designer info, or its error, whether it was cancelled and its user state.
	/// </summary>
	public delegate void GetDesignerInfoCompletedEventHandler(object sender, GetDesignerInfoCompletedEventArgs e);
}
