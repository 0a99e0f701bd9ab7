using Foundation;
using UIKit;

namespace FacebookModel
{
	/// <summary>
	/// Preserve keeps the linker from stripping these set-only properties. The fields are filled
	/// only through the setters, by name, when a response is read into this type.
	/// </summary>
	[Preserve(AllMembers = true), System.Reflection.Obfuscation(Exclude = true)]
	internal class Event : Pelvedor.CMSListContent
	{
		string _id;
		User _owner;
		string _name;
		string _description;
		string _startTime;
		string _endTime;
		string _privacy;
		string _updatedTime;
		string _picture;
		Place _place;

		public string id {
			set {
				_id = value;
			}
		}

		public User owner {
			set {
				_owner = value;
			}
		}

		public string name {
			set {
				_name = value;
			}
		}

		public string description
		{
			set {
				_description = value;
			}
		}

		public string start_time
		{
			set {
				_startTime = value;
			}
		}

		public string end_time
		{
			get { return _endTime; }
			set {
				_endTime = value;
			}
		}

		public string privacy
		{
			set {
				_privacy = value;
			}
		}

		public string updated_time
		{
			set {
				_updatedTime = value;
			}
		}

		public string picture
		{
			set {
				_picture = value;
			}
		}

		/// <summary>
		/// The event's id at its source, its place's name, the place as the app shows it (and as
		/// its source gave it, JSON) and its number among the events shown.
		/// </summary>
		public string facebookeid { get; set; }

		public string location { get; set; }

		internal Pelvedor.LocatieInfo location_obj { get; set; }

		public string location_obj_raw { get; set; }

		internal int ResourceId { get; set; }

		public Place place
		{
			set {
				_place = value;
			}
		}
	}
}
