using Foundation;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelvedor.DataModel
{
	class WSDataTable : AMDataTable
	{
		string path;

		/// <summary>
		/// Write-only; the path is kept in a field.
		/// </summary>
		internal string Path
		{
			set
			{
				path = value;
			}
		}
		
		public WSDataTable()
		{
		}
	}
}
