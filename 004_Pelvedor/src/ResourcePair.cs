namespace Pelvedor
{
	/// <summary>
	/// A kind of source an item's rows come from: its name (as text) and its id (as a number).
	/// </summary>
	class ResourcePair
	{
		readonly string name;
		readonly int id;

		internal ResourcePair(string name, int id)
		{
			this.name = name;
			this.id = id;
		}

		public static implicit operator string(ResourcePair pair)
		{
			return pair.name;
		}

		public static implicit operator int(ResourcePair pair)
		{
			return pair.id;
		}
	}
}
