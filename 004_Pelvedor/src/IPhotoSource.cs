using System.Collections.Generic;

namespace Pelvedor
{
	/// <summary>
	/// A source of photos that fetches its list on Update and reports the end of it.
	/// </summary>
	interface IPhotoSource<T> where T : IPhoto
	{
		List<T> Photos { get; }

		void Update();

		event PhotoSourceUpdatedEventHandler UpdateCompleted;

		event DataSourceUpdateFailedEventHandler UpdateFailed;
	}
}
