namespace Pelvedor
{
	/// <summary>
	/// The voting widgets' shared data: the results of the votes.
	/// </summary>
	class VTData
	{
		internal VTResultData ResultData { get; } = new VTResultData();
	}
}
