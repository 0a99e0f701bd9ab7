namespace Pelvedor
{
	/// <summary>
	/// The client of the Pelvedor server.
	/// </summary>
	internal interface IPelvedorService
	{
		/// <summary>
		/// The address of the server the client talks to.
		/// </summary>
		string Url { get; set; }

		/// <summary>
		/// Connects to the server at the address and asks it for the designer info.
		/// </summary>
		void Start(string url);

		/// <summary>
		/// The designer info the server answered with last; null until it has answered.
		/// </summary>
		System.Data.DataSet DesignerInfo { get; }

		/// <summary>
		/// Occurs when the server has answered with the designer info.
		/// </summary>
		event System.EventHandler DesignerInfoReceived;
	}
}
