/*
 * Data-contract type that keeps whatever list is assigned to its set-only urls property in a
 * private field.
 */
namespace Pelvedor
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using Foundation;

	[Serializable]
	[DataContract(Name = "description")]
	[Preserve(AllMembers = true)]
	class Description
	{
		List<object> objArray;

		public List<object> urls {
			set {
				objArray = value;
			}
		}
	}
}
