namespace Pelvedor.API
{
	/// <summary>
	/// Called with the result of a request once it is done.
	/// </summary>
	internal delegate void RequestDelegate<T> (T result);
}
