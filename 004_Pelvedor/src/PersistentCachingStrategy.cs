namespace Pelvedor
{
	/// <summary>
	/// Content read from the backend is kept on the device and shown again offline.
	/// </summary>
	internal class PersistentCachingStrategy
	{
		internal bool KeepsContent { get { return true; } }
	}
}
