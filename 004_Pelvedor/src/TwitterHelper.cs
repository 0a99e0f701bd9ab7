/*
 * Reads Twitter account state from the device and turns a timeline generator URI into screen names
 * and hashtags stored on application items. DetermineTwitterView parses the URI and hands users to
 * FillFilteredUsers and hashtags to FillHash. DetermineViews does the same for a parent item and
 * makes the filled items visible. Names go in as minimum values and hashtags as one
 * comma-separated variable value.
 */
using System;
using ObjCRuntime;
using Foundation;
using UIKit;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Pelvedor
{
	internal static class TwitterHelper
	{
		/// <summary>
		/// Whether the device holds a Twitter account that can tweet.
		/// </summary>
		internal static bool HasTweetableAccounts {
			get { return global::Twitter.TWTweetComposeViewController.CanSendTweet; }
		}

		/// <summary>
		/// Whether access to the device's Twitter accounts is granted (a Twitter account is signed in).
		/// </summary>
		internal static bool IsLoggedIn ()
		{
			return SocialManager.AccountStore.FindAccountType (Accounts.ACAccountType.Twitter).AccessGranted;
		}

		internal static void DetermineTwitterView (ApplicationItem appitem)
		{
			var item = appitem.FindApplicationItemByOperandi("TWITTER_TIMELINE_GENERATOR_TWITTERURI");

			// A null value stops before any parsing.
			var httpString = item.ValueMaximum;

			if (httpString == null) {
				return;
			}

			var args = httpString.Split ('/').ToList ();
			args.RemoveAt (0);
			args.RemoveAt (0);
			args.RemoveAt (0);

			// that is to say remove host name > url > Name of the viewcell

			var filterArgument = args [2].Split (':');
			var users = (filterArgument.Length > 1 ? filterArgument [1].Split (',') : new string[]{ }).ToList();

			filterArgument = args [3].Split (':');
			var HashTags = (filterArgument.Length > 1 ? filterArgument [1].Split (',') : new string[]{ }).ToList();

			FillFilteredUsers( users, HashTags, appitem.FindApplicationItemByOperandi("TWITTER_TIMELINE_GENERATOR_USERS_LOGIN"));
			FillHash( HashTags, appitem.FindApplicationItemByOperandi("TWITTER_TIMELINE_GENERATOR_HASHTAGS_LOGIN"), false );

		}

		static void DetermineViews (ApplicationItem parent, List<string> Users, List<string> HashTags, bool UseUsersAsFilter)
		{
			// Hashtags fill the first linked view and make it visible; screen names fill the
			// parent itself.
			if (HashTags.Any ()) {

				var hashing = parent.LinkedViews [0];
				FillHash (HashTags, hashing, true);
				hashing.EntryStyle.IsVisible = true;
			}

			if (Users.Any ()) {
				var timeline = parent;
				if (UseUsersAsFilter) {
					Action left , right;
					var jsonOperations = timeline.GetMappedOperations( out left, out right); 
				}
				FillFilteredUsers (Users, HashTags, timeline);
				timeline.EntryStyle.IsVisible = true;
				return;
			}
			return;
		}

		/// <summary>
		/// An entry "name:extra" contributes only the part before the first colon.
		/// </summary>
		static void FillFilteredUsers (List<string> users, List<string> HashTags, ApplicationItem timeline)
		{
			foreach (string item in users) {

				if ( item.Contains( ":" ))
				{
					FillTimeline ( item.Split( ':')[0], timeline);
				}
				else
				{
					FillTimeline (item, timeline);
				}
			}
		}

		static void FillTimeline (string user, ApplicationItem item)
		{
			var button = item;

			button.EntryStyle.AddValueMinimum(UIControlState.Normal, user);
		}

		/// <summary>
		/// Lower-cases each tag, joins them with commas, then strips every '#', including any
		/// already in a tag: ["Foo", "#Bar"] gives "foo,bar". The result is stored as the item's
		/// variable value for the normal state.
		/// </summary>
		static void FillHash (List<string> hashTagsList, ApplicationItem hashtag, bool setCaption)
		{
			var value = string.Join (",", hashTagsList.Select (t=>"#"+t.ToLower()));

			var v = Regex.Replace(value, "(#)", "");
			hashtag.EntryStyle.AddValueVariable(UIControlState.Normal, v );

		}
	}
}
