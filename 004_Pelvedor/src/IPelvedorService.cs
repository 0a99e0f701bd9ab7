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
	}
}
