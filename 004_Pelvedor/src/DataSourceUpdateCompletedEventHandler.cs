using System;

namespace Pelvedor
{
	internal delegate void DataSourceUpdateCompletedEventHandler (object sender, EventArgs e);
}
