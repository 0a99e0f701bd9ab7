namespace Pelvedor.DataModel
{
	/// <summary>
	/// The identity of an entity: its id as text.
	/// </summary>
	internal class EntityIdentity
	{
		internal EntityIdentity(string id)
		{
			ID = id;
		}

		internal string ID { get; private set; }
	}
}
