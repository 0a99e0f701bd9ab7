using System;

namespace Pelvedor
{
	/// <summary>
	/// Answers the local web server's requests with the commands of a library.
	/// </summary>
	internal interface IWebCommandHandler
	{
		/// <summary>
		/// Runs the command the path names with the arguments of the path and the query string; the
		/// answer is returned and handed to the callback. Null when the path is not one of the
		/// handler's commands.
		/// </summary>
		byte[] InvokeCommand(string command, string queryString, Action<byte[]> callback);
	}
}
