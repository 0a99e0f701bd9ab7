using System;

namespace Pelvedor
{
	internal delegate void PhotoSourceUpdatedEventHandler (object sender, EventArgs e);
}
