using System;

namespace Pelvedor.DataModel
{
	/// <summary>
	/// The id of an input parameter: a Guid for the app's own web services, or the number the
	/// contact form's backend gives its parameters ("5"); either converts to the other form's
	/// text.
	/// </summary>
	[Serializable]
	struct WSParameterId
	{
		readonly string value;

		WSParameterId(string value)
		{
			this.value = value;
		}

		public static implicit operator WSParameterId(Guid id)
		{
			return new WSParameterId(id.ToString());
		}

		public static implicit operator WSParameterId(string id)
		{
			return new WSParameterId(id);
		}

		public static implicit operator Guid(WSParameterId id)
		{
			Guid guid;
			return Guid.TryParse(id.value, out guid) ? guid : Guid.Empty;
		}

		public static implicit operator string(WSParameterId id)
		{
			return id.value;
		}

		public override string ToString()
		{
			return value;
		}
	}
}
