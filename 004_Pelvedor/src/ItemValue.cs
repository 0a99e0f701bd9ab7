namespace Pelvedor
{
	/// <summary>
	/// One of an entry's values.
	/// </summary>
	internal class ItemValue
	{
		internal string Value { get; set; }

		/// <summary>
		/// The value; null when it is empty.
		/// </summary>
		internal string ValueOrDefault ()
		{
			return string.IsNullOrEmpty (Value) ? null : Value;
		}
	}
}
