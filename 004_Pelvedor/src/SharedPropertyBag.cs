namespace Pelvedor
{
	/// <summary>
	/// The shared properties; MutableProperties are the ones the user may change.
	/// </summary>
	class SharedPropertyBag
	{
		public PropertyBag MutableProperties { get; } = new PropertyBag();
	}
}
