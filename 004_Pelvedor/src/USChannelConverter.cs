using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Reads a UStream result (a channel or a video) as a data source of that one video.
	/// </summary>
	class USChannelConverter : JsonConverter
	{
		public override bool CanConvert (Type objectType)
		{
			return objectType == typeof (IDataSource);
		}

		public override object ReadJson (JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var token = JToken.Load (reader);
			if (token.Type != JTokenType.Object)
				return null;
			return new DataSource<IVideo> (token.ToObject<USVideo> ());
		}

		public override bool CanWrite {
			get { return false; }
		}

		public override void WriteJson (JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException ();
		}
	}
}
