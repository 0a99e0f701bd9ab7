using System;

namespace Pelvedor
{
	internal delegate void DataSourceUpdateFailedEventHandler (object sender, EventArgs e);
}
