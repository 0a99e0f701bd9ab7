namespace Pelvedor.DataModel
{
	/// <summary>
	/// What became of a sent message: whether the server took it.
	/// </summary>
	internal class MessageSendResult
	{
		internal MessageSendResult(bool succeeded)
		{
			Succeeded = succeeded;
		}

		internal bool Succeeded { get; private set; }
	}
}
