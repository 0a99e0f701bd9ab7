/*
 * Maps JSON answers from the Instagram API onto objects. There are two shapes: a user search
 * answer, whose meta block holds a status code and whose data holds the users found, and an error
 * answer, whose meta block holds a type, a code and a message. Each public property has only a
 * setter, which stores into a private field, so values enter only through the serializer's
 * setters. Because the classes carry DataContract, Newtonsoft.Json binds just the DataMember
 * properties and uses each property name, underscores included, as the JSON key. Preserve keeps
 * the linker from removing members that are reached only by reflection.
 */
using System;
using System.Collections.Generic;
using Foundation;
using System.Runtime.CompilerServices;

namespace Pelvedor
{
	/// <summary>
	/// This file contains the definitions for all classes used to deserialize required instagram api data
	/// </summary>
	#region Followers
	[Serializable]
	[Preserve(AllMembers = true)]
	[System.Runtime.Serialization.DataContractAttribute(Name = "RootObject")]
	internal class InstagramUserSearchRootObject
	{
		private InstagramMetaData _meta;
		/// <summary>
		/// Stays null when the answer has no data key, and an empty array gives an empty list.
		/// </summary>
		private List<InstagramUserSearchData> _data;

		[System.Runtime.Serialization.DataMemberAttribute]
		public InstagramMetaData meta
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_meta = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute]
		public List<InstagramUserSearchData> data
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_data = value;
			}
		}

		/// <summary>
		/// Reads a user search answer: its meta block and the users found.
		/// </summary>
		public static InstagramUserSearchRootObject FromJson(Newtonsoft.Json.Linq.JObject json)
		{
			// ToObject uses a default JsonSerializer, which, with the DataContract attribute,
			// binds only DataMember members and skips JSON keys that have no matching property.
			return json.ToObject<InstagramUserSearchRootObject>();
		}
	}

	[Serializable]
	[Preserve(AllMembers = true)]
	[System.Runtime.Serialization.DataContractAttribute(Name = "Data")]
	internal class InstagramUserSearchData
	{
		/// <summary>
		/// Any key missing from a user entry leaves its field null.
		/// </summary>
		private string _username;
		private string _bio;
		private string _website;
		private string _profile_picture;
		private string _full_name;
		private string _id;

		#region Data
		[System.Runtime.Serialization.DataMemberAttribute]
		public string username
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_username = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute]
		public string bio
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_bio = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute]
		public string website
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_website = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute]
		public string profile_picture
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_profile_picture = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute]
		public string full_name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_full_name = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute]
		public string id
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_id = value;
			}
		}
		#endregion
	}

	[Serializable]
	[Preserve(AllMembers = true)]
	[System.Runtime.Serialization.DataContractAttribute(Name = "Meta")]
	internal class InstagramMetaData
	{
		/// <summary>
		/// Left at 0 when the meta block has no code key.
		/// </summary>
		private int _code;

		[System.Runtime.Serialization.DataMemberAttribute]
		public int code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_code = value;
			}
		}
	}
	#endregion

	/// <summary>
	/// Binds only the meta block of an answer, so any data key is ignored.
	/// </summary>
	[Serializable]
	[Preserve(AllMembers = true)]
	[System.Runtime.Serialization.DataContractAttribute(Name = "RootObject")]
	public class InstagramErrorRootObject
	{
		private InstagramErrorMeta _meta;
		[System.Runtime.Serialization.DataMemberAttribute]
		public InstagramErrorMeta meta
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_meta = value;
			}
		}
	}

	[Serializable]
	[Preserve(AllMembers = true)]
	[System.Runtime.Serialization.DataContractAttribute(Name = "Meta")]
	public class InstagramErrorMeta
	{
		/// <summary>
		/// Filled from error_type, code and error_message; a missing key leaves its field null, or
		/// 0 for the code.
		/// </summary>
		private string _error_type;
		private int _code;
		private string _error_message;

		[System.Runtime.Serialization.DataMemberAttribute]
		public string error_type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_error_type = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute]
		public int code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_code = value;
			}
		}

		[System.Runtime.Serialization.DataMemberAttribute]
		public string error_message
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_error_message = value;
			}
		}
	}
}
