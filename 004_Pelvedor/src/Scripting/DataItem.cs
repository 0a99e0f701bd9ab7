namespace Pelvedor.Scripting
{
	/// <summary>
	/// One value a script expression or event hands on; Object is the value itself.
	/// </summary>
	public class DataItem
	{
		public DataItem(object value)
		{
			Object = value;
		}

		public object Object { get; }
	}
}
