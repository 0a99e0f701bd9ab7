namespace Pelvedor
{
	/// <summary>
	/// The tags of the frame views laid over the polaroid stack: 464 is the stack's overlay.
	/// </summary>
	internal static class galvetia_kader_null
	{
		internal static readonly int[] ALL = { 464 };
	}
}
