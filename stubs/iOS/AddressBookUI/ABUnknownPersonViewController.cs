// Stand-in of the iOS SDK: the screen that shows a person not in the address book. It keeps what is set
// and shows an empty screen; PersonCreated is raised when it is told the user added the person.
using System;
using AddressBook;
using UIKit;

namespace AddressBookUI
{
	public class ABUnknownPersonCreatedEventArgs : EventArgs
	{
		public ABUnknownPersonCreatedEventArgs (ABPerson person) { Person = person; }

		public ABPerson Person { get; }
	}

	public class ABUnknownPersonViewController : UIViewController
	{
		public ABUnknownPersonViewController () { }

		public ABPerson DisplayedPerson { get; set; }
		public bool AllowsActions { get; set; }
		public bool AllowsAddingToAddressBook { get; set; }
		public string Message { get; set; }
		public string AlternateName { get; set; }

		public event EventHandler<ABUnknownPersonCreatedEventArgs> PersonCreated;

		/// <summary>Adds the shown person (stand-in only: what the user's tap on "Create New Contact" does).</summary>
		public void CreatePerson () => PersonCreated?.Invoke (this, new ABUnknownPersonCreatedEventArgs (DisplayedPerson));
	}
}
