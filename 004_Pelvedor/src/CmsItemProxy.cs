/*
 * Forwards scriptable property writes to a wrapped object that SetInstance can swap, and exposes
 * that object as a CMSListContent when it is one.
 */
using Pelvedor.Scripting;

namespace Pelvedor
{
	public class CmsItemProxy : IScriptableProperties

	{
		private IScriptableProperties instance;

		public CmsItemProxy(IScriptableProperties wrapped)
		{
			this.instance = wrapped;
		}

		internal CMSListContent CMSListItem
		{
			get { return this.instance as CMSListContent; }
		}

		public void SetInstance(IScriptableProperties other)
		{
			this.instance = other;
		}

		void IScriptableProperties.SetProperty(string name, object value)
		{
			instance.SetProperty(name, value);
		}
	}
}
