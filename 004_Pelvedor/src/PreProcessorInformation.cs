namespace Pelvedor
{
	/// <summary>
	/// What a cache's preprocessor made of a download: the bytes to convert instead.
	/// </summary>
	internal class PreProcessorInformation
	{
		internal static readonly PreProcessorInformation Empty = new PreProcessorInformation(null);

		internal PreProcessorInformation(byte[] buffer)
		{
			Buffer = buffer;
		}

		internal byte[] Buffer { get; private set; }
	}
}
