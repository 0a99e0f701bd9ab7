using System;

namespace Pelvedor.Widgets.DataList
{
	/// <summary>
	/// The state of a screen's data source: whether it is loaded, and the source.
	/// </summary>
	internal interface IDataSourceApplicationItemDataState
	{
		bool IsReady { get; }

		DLDataContainer DataSource { get; }

		/// <summary>
		/// Waits until the condition holds, then gives the state.
		/// </summary>
		IDataSourceApplicationItemDataState WaitFor(Func<IDataSourceApplicationItemDataState, bool> condition);
	}
}
