namespace Pelvedor
{
	/// <summary>
	/// Works on downloaded bytes before they are converted; preprocessed tells whether it did, info holds the bytes to use.
	/// </summary>
	internal delegate void DynamicPreProcessorDelegate<TKey, TData>(ICacheRequest<TKey> request, byte[] buffer, out bool preprocessed, out PreProcessorInformation info);
}
