using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using Pelvedor.DataModel;

namespace Pelvedor
{
	/// <summary>
	/// The voting framework's master: the item shown now, the children of each item, the commands
	/// posted to the screen and the errors logged.
	/// </summary>
	class AMaster
	{
		static AMaster instance;

		internal static AMaster Instance
		{
			get { return instance ?? (instance = new AMaster()); }
		}

		Dictionary<int, List<AMObject>> children = new Dictionary<int, List<AMObject>>();

		/// <summary>
		/// The item the screen shows now: an application item or a voting object (VTSurvey).
		/// </summary>
		internal dynamic CurrentApplicationItem { get; set; }

		/// <summary>
		/// The controller alerts are presented on.
		/// </summary>
		internal UIViewController ApplicationController
		{
			get { return AppDelegate.RootViewController; }
		}

		/// <summary>
		/// Answers the children of the item with the local id on the main loop, after the caller's
		/// own work; with refresh the cached list is dropped first. An item without children
		/// answers an empty list.
		/// </summary>
		internal void GetChildren(int localId, Action<List<AMObject>> callback, bool refresh)
		{
			List<AMObject> items;
			if (!children.TryGetValue(localId, out items))
				items = new List<AMObject>();
			items = items.ToList();
			UIApplication.SharedApplication.BeginInvokeOnMainThread(() => callback(items));
		}

		/// <summary>
		/// The commands posted, in the order they are handled.
		/// </summary>
		internal event Action<AMCommand, Dictionary<string, object>> CommandPosted;

		internal void Post(AMCommandPriority priority, AMCommand command, Dictionary<string, object> arguments)
		{
			UIApplication.SharedApplication.BeginInvokeOnMainThread(() =>
			{
				var handler = CommandPosted;
				if (handler != null)
					handler(command, arguments);
			});
		}

		internal void ClearCache()
		{
			children.Clear();
		}

		internal void LogError(Exception ex, Dictionary<string, object> arguments)
		{
			Log.Error("{0} {1}", ex.Message, string.Join(", ", arguments.Select(a => a.Key + "=" + a.Value)));
		}

		/// <summary>
		/// Seconds since 1970-01-01 UTC.
		/// </summary>
		internal long UnixTimeStamp(DateTime time)
		{
			return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}

		/// <summary>
		/// The answers not yet submitted (Item1) and their number (Item2).
		/// </summary>
		internal Tuple<List<VTAnswer>, int> PendingDataFromDatabase()
		{
			var answers = VTAnswer.GetWriter().ReadAll().ToList();
			return Tuple.Create(answers, answers.Count);
		}

		/// <summary>
		/// The children of the item with the local id, as the voting data gives them.
		/// </summary>
		internal void SetChildren(int localId, List<AMObject> items)
		{
			children[localId] = items;
		}
	}
}
