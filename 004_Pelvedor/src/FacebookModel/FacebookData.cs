/*
 * Plain data classes that a serializer fills from incoming data about a user or page: its cover,
 * places and venues, comments, likes and privacy. Each has a public parameterless constructor so a
 * serializer can create it before setting members, and is marked to keep all members through
 * linking, so reflection still finds them. Only User and Cover carry DataContract, so a
 * data-contract serializer maps just their DataMember properties. Property names follow the
 * lowercase, underscore-separated keys of the data, and most are write-only, storing into private
 * fields.
 */
using System;
using System.Collections.Generic;
using foun = Foundation;
using System.Reflection;
using System.Runtime.Serialization;

namespace FacebookModel
{
	/// <summary>
	/// Under DataContract only DataMember properties are mapped, so the get-only picture and count
	/// strings below are never filled by deserialization.
	/// </summary>
	[foun.Preserve (AllMembers = true)]
	[Obfuscation (Exclude = true)]
	[DataContract]
	class User
	{
		string _name;
		[DataMember]
		public string name { get { return _name; } set { _name = value; } }

		/// <summary>
		/// The user's events (their first page).
		/// </summary>
		[DataMember]
		public EventsPage events { get; set; }
		
		/// <summary>
		/// The page's own request to like it, shown by the like overlay in place of the default text.
		/// </summary>
		[DataMember]
		public string fanpageMessage { get; set; }

		string _id;
		[DataMember]
		public string id
		{
			get { return _id; }
			set{ _id = value; }
		}
		
		/// <summary>
		/// Setter-only, like link, talking_about_count and cover: values land in the private fields
		/// and cannot be read back through the property.
		/// </summary>
		int _fanCount;
		[DataMember]
		public int fan_count
		{
			set{ _fanCount = value; }
		}
		
		string _link;
		[DataMember]
		public string link
		{
			set { _link = value; }
		}
		
		int _talkingAboutCount;
		[DataMember]
		public int talking_about_count
		{
			set{ _talkingAboutCount = value; }
		}
		
		/// <summary>
		/// Get-only auto property without DataMember; the constructor assigns nothing, so it reads
		/// null. The same holds for LargePictureUrl, Likes, LikesString and TalkAboutCountString.
		/// </summary>
		public string PictureUrl { get ; }
		
		Cover _cover;
		[DataMember]
		public Cover cover
		{
			set { _cover = value; }
		}
		
		public string LargePictureUrl { get ; }

		public string Likes { get ; }

		public string LikesString { get ; }

		public string TalkAboutCountString { get ; }

		public User() { }
		
	}

	/// <summary>
	/// A list of User under the key data, held write-only in _data.
	/// </summary>
	[foun.Preserve (AllMembers = true)]
	[Obfuscation (Exclude = true)]
	class Users
	{
		List<User> _data;
		public List<User> data { set { _data = value; } }

		public Users() {}
	}
	
	/// <summary>
	/// Cover image details; like User, it maps only its DataMember properties.
	/// </summary>
	[foun.Preserve (AllMembers = true)]
	[Obfuscation (Exclude = true)]
	[DataContract]
	class Cover
	{
		string _coverId;
		[DataMember]
		public string cover_id { set { _coverId = value; } }
		
		string _source;
		[DataMember]
		public string source
		{
			set { _source = value; }
		}
		
		/// <summary>
		/// Vertical offset as an int, so the incoming value must be a whole number.
		/// </summary>
		int _offsetY;
		[DataMember]
		public int offset_y
		{
			set { _offsetY = value; }
		}

		public Cover() {}
	}
	
	[foun.Preserve (AllMembers = true)]
	[Obfuscation (Exclude = true)]
	class Cover_Photo
	{
		string _id;
		public string id { set { _id = value; } }
		

		public Cover_Photo() {}
	}
	

	[foun.Preserve (AllMembers=true)]
	[Obfuscation (Exclude=true)]
	class Action
	{
		string _name;
		public string name { set { _name = value; } }
		
		string _link;
		public string link { set { _link = value; } }

		public Action() {}
	}
	
	
	/// <summary>
	/// Street address plus coordinates; latitude and longitude are doubles so fractional degrees
	/// are kept.
	/// </summary>
	[foun.Preserve (AllMembers=true)]
	[Obfuscation (Exclude=true)]
	class Location
	{
		string _street;
		public string street { set { _street = value; } }
		
		string _city;
		public string city { set { _city = value; } }
		
		string _country;
		public string country { set { _country = value; } }
		
		string _state;
		public string state { set { _state = value; } }
		
		string _zip;
		public string zip { set { _zip = value; } }
		
		double _latitude;
		public double latitude { set { _latitude = value; } }
		
		double _longitude;
		public double longitude { set { _longitude = value; } }

		public Location() {}
	}
	
	
	[foun.Preserve (AllMembers=true)]
	[Obfuscation (Exclude=true)]
	class LikeInfo
	{
		bool _canLike;
		public bool can_like{ set { _canLike = value; } }
		int _likeCount;
		public int like_count { set { _likeCount = value; } }
		bool _userLikes;
		public bool user_likes { set { _userLikes = value; } }

		public LikeInfo() {}
	}
	
	[foun.Preserve (AllMembers=true)]
	[Obfuscation (Exclude=true)]
	class CommentInfo
	{
		bool _canComment;
		public bool can_comment { set { _canComment = value; } }
		int _commentCount;
		public int comment_count { set { _commentCount = value; } }

		public CommentInfo() {}
	}
	
	/// <summary>
	/// A named place whose address and coordinates come from the nested Location.
	/// </summary>
	[foun.Preserve (AllMembers=true)]
	[Obfuscation (Exclude=true)]
	class Place
	{
		string _id;
		public string id { set { _id = value; } }
		string _name;
		public string name { set { _name = value; } }
		Location _location;
		public Location location { set { _location = value; } }

		public Place() {}
	}
	
	
	/// <summary>
	/// Both setters have empty bodies, so assigned values are dropped and _userLikes and _count
	/// keep their defaults, false and 0.
	/// </summary>
	[foun.Preserve (AllMembers=true)]
	[Obfuscation (Exclude=true)]
	class Likes
	{
		bool _userLikes;
		int _count;
		public bool user_likes { set { } }
		public int count { set { } }
		public Likes() {}
	}
	
	
	/// <summary>
	/// The from setter has an empty body, so the author is dropped and _from stays null; message
	/// and created_time are the only members here that can be read back.
	/// </summary>
	[foun.Preserve (AllMembers=true)]
	[Obfuscation (Exclude=true)]
	class Comment
	{
		string _id;
		public string id { set { _id = value; } }
		string _message;
		User _from;
		public User from { set{} }
		public string message { get { return _message; } set { _message = value; } }
		string _createdTime;
		public string created_time { get { return _createdTime; } set { _createdTime = value; } }
		int _likes;
		public int likes { set { _likes = value; } }

		public Comment() {}
	}
	
	
	[foun.Preserve (AllMembers=true)]
	[Obfuscation (Exclude=true)]
	class Privacy
	{
		string _description;
		public string description { set { _description = value; } }
		string _value;
		public string value { set { _value = value; } }

		public Privacy() {}
	}
	

	/// <summary>
	/// The same fields as Location except zip.
	/// </summary>
	[foun.Preserve (AllMembers=true)]
	[Obfuscation (Exclude=true)]
	class Venue
	{
		string _street;
		public string street { set { _street = value; } }
		string _city;
		public string city { set { _city = value; } }
		string _state;
		public string state { set { _state = value; } }
		string _country;
		public string country { set { _country = value; } }
		double _latitude;
		public double latitude { set { _latitude = value; } }
		double _longitude;
		public double longitude { set { _longitude = value; } }

		public Venue() {}
	}
}
