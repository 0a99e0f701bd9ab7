using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Pelvedor
{
	/// <summary>
	/// Reads objects from the XML the app writes for them: under the root, one element per
	/// property, named as the property; a list of pairs is one element per pair, named by its key
	/// (e.g. &lt;Colors&gt;&lt;title_color&gt;#fff&lt;/title_color&gt;&lt;/Colors&gt;).
	/// </summary>
	static class Serializator
	{
		/// <summary>
		/// The object read from the XML; empty text, or text that is not XML, gives a new, empty
		/// object.
		/// </summary>
		internal static T DeserializeStatic<T>(string xml) where T : new()
		{
			if (string.IsNullOrWhiteSpace(xml) || !xml.TrimStart().StartsWith("<"))
				return new T();
			return (T)Read(XDocument.Parse(xml).Root, typeof(T));
		}

		static object Read(XElement element, Type type)
		{
			if (type == typeof(string))
				return element.Value;
			if (type.IsPrimitive || type.IsEnum || type == typeof(decimal))
				return type.IsEnum ? Enum.Parse(type, element.Value, true) : Convert.ChangeType(element.Value, type, CultureInfo.InvariantCulture);

			var pairType = PairTypeOfList(type);
			if (pairType != null)
			{
				var list = (IList)Activator.CreateInstance(type);
				var valueType = pairType.GetGenericArguments()[1];
				foreach (var child in element.Elements())
					list.Add(Activator.CreateInstance(pairType, child.Name.LocalName, Read(child, valueType)));
				return list;
			}

			var result = Activator.CreateInstance(type);
			foreach (var child in element.Elements())
			{
				var property = type.GetProperty(child.Name.LocalName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (property == null || !property.CanWrite)
					continue;
				property.SetValue(result, Read(child, property.PropertyType));
			}
			return result;
		}

		/// <summary>
		/// KeyValuePair&lt;string, V&gt; when the type is a List of those, else null.
		/// </summary>
		static Type PairTypeOfList(Type type)
		{
			if (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(List<>))
				return null;
			var item = type.GetGenericArguments()[0];
			if (!item.IsGenericType || item.GetGenericTypeDefinition() != typeof(KeyValuePair<,>) || item.GetGenericArguments()[0] != typeof(string))
				return null;
			return item;
		}
	}
}
