using System;

namespace Pelvedor
{
	/// <summary>
	/// A source of data a widget binds to: it loads (Update), reports its progress through the events
	/// and holds the last result.
	/// </summary>
	internal interface IDataSource
	{
		event DataSourceUpdateCompletedEventHandler UpdateCompleted;

		event DataSourceUpdateFailedEventHandler UpdateFailed;

		event Action DidStartParsing;

		event Action DidStartUpdating;

		/// <summary>
		/// The data of the last update, null before the first one.
		/// </summary>
		object Result { get; }

		/// <summary>
		/// True when the data held is missing or out of date.
		/// </summary>
		bool IsUpdateRequired { get; }

		/// <summary>
		/// True while the source is moving over to other data.
		/// </summary>
		bool IsSwitchingDataSource { get; }

		void Update (bool forceRefresh = false);

		/// <summary>
		/// Takes the values of the bound parameters before a load.
		/// </summary>
		void BindValues ();

		/// <summary>
		/// Maps the loaded values onto the output fields.
		/// </summary>
		void MapValues ();
	}
}
