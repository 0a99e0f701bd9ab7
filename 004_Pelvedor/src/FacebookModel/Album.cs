/*
 * Receives an album's id, owner, name, description, cover photo, photo count and creation time
 * through write-only setters, each storing the value in its matching private field.
 */
using System.Linq;

using Foundation;

namespace FacebookModel
{
	[Preserve (AllMembers=true), System.Reflection.Obfuscation (Exclude = true)]
	internal class Album
	{
		string _id;
		User _from;
		string _name;
		string _description;
		Cover_Photo _cover_photo;
		int _count;
		string _createdTimeValue;

		public string id {
			set {
				_id = value;
			}
		}
		public User from {
			set {
				_from = value;
			}
		}
		public string name {
			set {
				_name = value;
			}
		}
		public string description {
			set {
				_description = value;
			}
		}
		public Cover_Photo cover_photo {
			set {
				_cover_photo = value;
			}
		}
		public int count {
			set {
				_count = value;
			}
		}

		string _createdTime {
			set {
				_createdTimeValue = value;
			}
		}

		/// <summary>
		/// The value goes through the private _createdTime setter, which is what stores it in
		/// _createdTimeValue.
		/// </summary>
		public string created_time {
			set {
				_createdTime = value;
			}
		}

	}
}
