/*
 * Holds no state; its constructor accepts a Type and ignores it.
 */
using System;
using ObjCRuntime;

namespace Pelvedor
{
	class BaseUIManager<T>where T: new()
	{
		public BaseUIManager(Type placeholder)
		{

		}


	}
	
}
