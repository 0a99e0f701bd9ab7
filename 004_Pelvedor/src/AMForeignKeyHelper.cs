namespace Pelvedor
{
	internal static class AMForeignKeyHelper
	{
		/// <summary>
		/// The filter a piece of a list's filter text gives ("Field=value" or "Field=@Property");
		/// null for a piece that is none.
		/// </summary>
		internal static IAMFilter GetFilterFromString(string piece)
		{
			var parts = (piece ?? string.Empty).Split(new[] { '=' }, 2);
			if (parts.Length != 2 || parts[0].Trim().Length == 0)
				return null;
			var field = parts[0].Trim();
			var value = parts[1].Trim();
			return value.StartsWith("@") ? new AMPropertyFilter(field, null, value.Substring(1)) : new AMPropertyFilter(field, value, null);
		}
	}
}
