namespace Pelvedor
{
	/// <summary>
	/// A filter whose value is still to be found: that of a property (of the list's parameters or
	/// of the item it is shown for).
	/// </summary>
	internal interface IAMFilterWithoutValue : IAMFilter
	{
		string PropertyName { get; }

		/// <summary>
		/// The filter with the property's value; null when there is no value.
		/// </summary>
		IAMFilter RebaseToPropertyValue(string propertyName, string value);
	}
}
