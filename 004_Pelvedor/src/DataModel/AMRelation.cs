/*
 * Groups a relation's foreign keys (AMForeignKey), its filters (IAMFilter) and a field name, each
 * behind a property.
 */
using System.Collections.Generic;

namespace Pelvedor.DataModel
{
	internal class AMRelation
	{
		private List<AMForeignKey> relations;
		private List<IAMFilter> filters;
		private string field;

		public List<AMForeignKey> Relations
		{
			set
			{
			}
		}

		public List<IAMFilter> Filters
		{
			set
			{
			}
		}


		public string Field
		{
			set
			{
			}
		}



	}
}
