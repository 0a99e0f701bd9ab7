namespace Pelvedor
{
	/// <summary>
	/// A resource a screen was given to work with.
	/// </summary>
	internal class ResourceDependency
	{
		internal object Resource { get; set; }

		internal T GetResource<T>() where T : class
		{
			return Resource as T;
		}
	}
}
