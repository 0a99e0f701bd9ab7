namespace Pelvedor
{
	internal static partial class UIManager
	{
		/// <summary>
		/// Whether the network activity spinner turns on or off.
		/// </summary>
		internal enum SpinningState
		{
			On,
			Off
		}
	}
}
