/*
 * Exposes a list of photos as a photo source and reports the outcome of an update through two
 * events. A failure is passed on to listeners wrapped in exception event arguments.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Foundation;

namespace Pelvedor
{
	[Preserve(AllMembers=true)]
	class CmsListDataManager : IPhotoSource<IPhoto>
	{
		List<IPhoto> photos;
		
		public List<IPhoto> Photos { get { return photos; } }

		object listlock = new object();
		
		#region Constructor
		
		public CmsListDataManager()
		{
		}
		
		public CmsListDataManager(CMSList list)
		{
		}

		#endregion
		#region Updating from Web

		public void Update()
		{
		}

		/// <summary>
		/// Wraps the failure object as a non-terminating UnhandledExceptionEventArgs and raises
		/// UpdateFailed with this manager as sender. Does nothing when no handler is attached.
		/// </summary>
		private void UpdateFailedHandler(Object ex)
		{
			if (UpdateFailed != null)
				UpdateFailed.Invoke(this, new UnhandledExceptionEventArgs(ex, false));
		}

		public event PhotoSourceUpdatedEventHandler UpdateCompleted;
		public event DataSourceUpdateFailedEventHandler UpdateFailed;

		#endregion
	}
}
