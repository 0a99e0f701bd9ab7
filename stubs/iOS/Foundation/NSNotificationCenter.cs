// Stand-in of the iOS SDK: the notification centre; observers are called at once, on the posting thread, in order of adding.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObjCRuntime;

namespace Foundation
{
	public class NSNotificationCenter : NSObject
	{
		class Observer : NSObject
		{
			public NSObject Owner;
			public string Name;
			public NSObject Sender;
			public Action<NSNotification> Notify;
		}

		readonly List<Observer> observers = new List<Observer> ();

		public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter ();

		/// <summary>Returns the token to pass to RemoveObserver.</summary>
		public NSObject AddObserver (NSString aName, Action<NSNotification> notify, NSObject fromObject) => Add (null, aName, notify, fromObject);
		public NSObject AddObserver (NSString aName, Action<NSNotification> notify) => Add (null, aName, notify, null);
		public NSObject AddObserver (string aName, Action<NSNotification> notify, NSObject fromObject = null) => Add (null, aName, notify, fromObject);

		/// <summary>Calls the observer's method exported under the selector's name (or named like it), with the notification (and empty event arguments when it takes two).</summary>
		public void AddObserver (NSObject observer, Selector aSelector, NSString aName, NSObject anObject)
		{
			var method = FindMethod (observer, aSelector?.Name);
			if (method == null)
				throw new ArgumentException ("The observer has no method for selector " + aSelector?.Name);
			Add (observer, aName, n => method.Invoke (observer, method.GetParameters ().Length == 0 ? new object [0] : method.GetParameters ().Length == 2 ? new object [] { n, EventArgs.Empty } : new object [] { n }), anObject);
		}

		static MethodInfo FindMethod (NSObject observer, string selector)
		{
			if (observer == null || selector == null)
				return null;
			var methods = observer.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return methods.FirstOrDefault (m => m.GetCustomAttributes (typeof (ExportAttribute), true).OfType<ExportAttribute> ().Any (e => e.Selector == selector))
				?? methods.FirstOrDefault (m => m.Name == selector.TrimEnd (':'));
		}

		Observer Add (NSObject owner, string name, Action<NSNotification> notify, NSObject sender)
		{
			var o = new Observer { Owner = owner, Name = name, Notify = notify, Sender = sender };
			lock (observers)
				observers.Add (o);
			return o;
		}

		public void RemoveObserver (NSObject observer)
		{
			if (observer == null)
				return;
			lock (observers)
				observers.RemoveAll (o => o == observer || o.Owner == observer);
		}

		public void RemoveObserver (NSObject observer, NSString aName, NSObject anObject) => RemoveObserver (observer, (string) aName, anObject);

		public void RemoveObserver (NSObject observer, string aName, NSObject anObject = null)
		{
			if (observer == null)
				return;
			lock (observers)
				observers.RemoveAll (o => (o == observer || o.Owner == observer) && (aName == null || o.Name == aName) && (anObject == null || o.Sender == anObject));
		}

		public void RemoveObservers (IEnumerable<NSObject> keys)
		{
			if (keys == null)
				return;
			foreach (var k in keys)
				RemoveObserver (k);
		}

		public void PostNotification (NSNotification notification)
		{
			Observer [] targets;
			lock (observers)
				targets = observers.Where (o => (o.Name == null || o.Name == notification.Name) && (o.Sender == null || o.Sender == notification.Object)).ToArray ();
			foreach (var o in targets)
				o.Notify (notification);
		}

		public void PostNotificationName (string aName, NSObject anObject) => PostNotification (NSNotification.FromName (aName, anObject));
		public void PostNotificationName (string aName, NSObject anObject, NSDictionary aUserInfo) => PostNotification (NSNotification.FromName (aName, anObject, aUserInfo));
		public void PostNotificationName (NSString aName, NSObject anObject) => PostNotificationName ((string) aName, anObject);
		public void PostNotificationName (NSString aName, NSObject anObject, NSDictionary aUserInfo) => PostNotificationName ((string) aName, anObject, aUserInfo);
	}

	public class NSNotification : NSObject
	{
		public NSNotification (string name, NSObject obj, NSDictionary userInfo)
		{
			Name = name;
			Object = obj;
			UserInfo = userInfo;
		}

		public static NSNotification FromName (string name, NSObject obj) => new NSNotification (name, obj, null);
		public static NSNotification FromName (string name, NSObject obj, NSDictionary userInfo) => new NSNotification (name, obj, userInfo);

		public string Name { get; }
		public NSObject Object { get; }
		public NSDictionary UserInfo { get; }
	}

	public class NSNotificationEventArgs : EventArgs
	{
		public NSNotificationEventArgs (NSNotification notification) { Notification = notification; }

		public NSNotification Notification { get; }
	}
}
