namespace Pelvedor.DataModel
{
	/// <summary>
	/// A record (a user, a content row) as something other records relate to, by its identity.
	/// </summary>
	internal class Entity
	{
		internal Entity(string id)
		{
			Identity = new EntityIdentity(id);
		}

		internal EntityIdentity Identity { get; private set; }
	}
}
