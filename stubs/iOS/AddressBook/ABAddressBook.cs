// Stand-in of the iOS SDK: the address book of a device without contacts access: a request for access is
// answered on the main loop with granted false, the book holds no one, and saving it is refused.
// People and multi-values keep what is set.
using System;
using System.Collections.Generic;
using Foundation;

namespace AddressBook
{
	public enum ABAuthorizationStatus : long
	{
		NotDetermined,
		Restricted,
		Denied,
		Authorized,
	}

	public class ABRecord : NSObject
	{
	}

	public class ABAddressBook : NSObject
	{
		readonly List<ABRecord> added = new List<ABRecord> ();

		public ABAddressBook () { }

		public static ABAuthorizationStatus GetAuthorizationStatus () => ABAuthorizationStatus.Denied;

		public void RequestAccess (Action<bool, NSError> onCompleted)
		{
			if (onCompleted != null)
				NSRunLoop.Main.Enqueue (() => onCompleted (false, null));
		}

		public bool HasUnsavedChanges => added.Count > 0;

		public void Add (ABRecord record) => added.Add (record);

		public void Save ()
		{
			added.Clear ();
			throw new NSErrorException (new NSError (new NSString ("ABAddressBookErrorDomain"), 1));
		}
	}

	public class ABPerson : ABRecord
	{
		public ABPerson () { }

		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string FirstNamePhonetic { get; set; }
		public string Department { get; set; }
		public string Organization { get; set; }
		public string Note { get; set; }

		public ABMultiValue<NSDictionary> Addresses { get; private set; }
		public ABMultiValue<string> Phones { get; private set; }
		public ABMultiValue<string> Emails { get; private set; }

		public void SetAddresses (ABMultiValue<NSDictionary> addresses) => Addresses = addresses;
		public void SetPhones (ABMultiValue<string> phones) => Phones = phones;
		public void SetEmails (ABMultiValue<string> emails) => Emails = emails;
	}

	public class ABMultiValueEntry<T>
	{
		internal ABMultiValueEntry (T value, NSString label) { Value = value; Label = label; }

		public T Value { get; }
		public NSString Label { get; }
	}

	public class ABMultiValue<T> : NSObject
	{
		internal readonly List<ABMultiValueEntry<T>> entries = new List<ABMultiValueEntry<T>> ();

		public nint Count => entries.Count;
		public ABMultiValueEntry<T> this [nint index] => entries [(int) index];
		public ABMultiValueEntry<T> [] ToArray () => entries.ToArray ();
	}

	public class ABMutableMultiValue<T> : ABMultiValue<T>
	{
		public bool Add (T value, NSString label)
		{
			entries.Add (new ABMultiValueEntry<T> (value, label));
			return true;
		}
	}

	public class ABMutableStringMultiValue : ABMutableMultiValue<string>
	{
	}

	public class ABMutableDictionaryMultiValue : ABMutableMultiValue<NSDictionary>
	{
	}

	public static class ABLabel
	{
		public static readonly NSString Home = new NSString ("_$!<Home>!$_");
		public static readonly NSString Work = new NSString ("_$!<Work>!$_");
		public static readonly NSString Other = new NSString ("_$!<Other>!$_");
	}

	public static class ABPersonPhoneLabel
	{
		public static readonly NSString Mobile = new NSString ("_$!<Mobile>!$_");
		public static readonly NSString iPhone = new NSString ("iPhone");
		public static readonly NSString Main = new NSString ("_$!<Main>!$_");
		public static readonly NSString HomeFax = new NSString ("_$!<HomeFAX>!$_");
		public static readonly NSString WorkFax = new NSString ("_$!<WorkFAX>!$_");
		public static readonly NSString OtherFax = new NSString ("_$!<OtherFAX>!$_");
		public static readonly NSString Pager = new NSString ("_$!<Pager>!$_");
	}

	public static class ABPersonAddressKey
	{
		public static readonly NSString Street = new NSString ("Street");
		public static readonly NSString City = new NSString ("City");
		public static readonly NSString State = new NSString ("State");
		public static readonly NSString Zip = new NSString ("ZIP");
		public static readonly NSString Country = new NSString ("Country");
		public static readonly NSString CountryCode = new NSString ("CountryCode");
	}
}
