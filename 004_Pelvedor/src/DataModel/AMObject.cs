using System;
using Newtonsoft.Json;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// Base class for data model objects.
	/// </summary>
	[Serializable]
	public class AMObject {
		/// <summary>
		/// Gets or sets the id of the object.
		/// </summary>
		/// <value>
		/// The id.
		/// </value>
		public virtual Guid Id
		{
			// Virtual, so derived model objects can override how the id is set.
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		Guid id;

		public string IdDbg
		{
			get { return Id.ToString(); }
		}

		/// <summary>
		/// Sets a field of the object by name; an object whose fields scripts may set
		/// (IScriptableProperties) takes it as that property, other objects have no named fields.
		/// </summary>
		internal void SetField(string name, object value)
		{
			var scriptable = this as Pelvedor.Scripting.IScriptableProperties;
			if (scriptable != null)
				scriptable.SetProperty(name, value);
		}

	
		public AMObject()
		{
		}

		/// <summary>
		/// An object made from a content list item: it keeps the item's id and the item itself.
		/// </summary>
		internal AMObject(Pelvedor.CMSListContent content)
		{
			listContent = content;
			if (content != null)
			{
				id = content.Id;
				// The object reads its fields from the item through its own ProcessContent or
				// ProcessInput (CMSListContent) method, where it has one.
				var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public;
				var process = GetType().GetMethod("ProcessContent", flags, null, new[] { typeof(Pelvedor.CMSListContent) }, null)
					?? GetType().GetMethod("ProcessInput", flags, null, new[] { typeof(Pelvedor.CMSListContent) }, null);
				if (process != null)
					process.Invoke(this, new object[] { content });
			}
		}

		Pelvedor.CMSListContent listContent;

		/// <summary>
		/// The item this object was made from (see the constructor), or null.
		/// </summary>
		internal Pelvedor.CMSListContent ToCMSListContent()
		{
			return listContent;
		}

		/// <summary>
		/// The object's number in the local store; children are looked up by it (AMaster.GetChildren).
		/// </summary>
		internal int LocalId { get; set; }

		/// <summary>
		/// Keeps the item an object was read from by its own constructor (which does not keep it),
		/// with the item's id where the object has none.
		/// </summary>
		internal void SetCMSListContent(Pelvedor.CMSListContent content)
		{
			listContent = content;
			if (content != null && id == Guid.Empty)
				id = content.Id;
		}
	}
}
