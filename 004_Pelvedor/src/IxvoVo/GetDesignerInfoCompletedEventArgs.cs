namespace Pelvedor.IxvoVo
{
	/// <summary>
	/// The end of MobileWebService.GetDesignerInfoAsync: the designer info the service answered with.
	/// </summary>
	public class GetDesignerInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
	{
		private object[] results;

		internal GetDesignerInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
				base(exception, cancelled, userState)
		{
			this.results = results;
		}

		public System.Data.DataSet Result
		{
			get
			{
				this.RaiseExceptionIfNecessary();
				return ((System.Data.DataSet)(this.results[0]));
			}
		}
	}
}
