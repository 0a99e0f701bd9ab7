/*
 * Defines a command handler that adds nothing to CommandHandler beyond its own type.
 */
using System;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Internals;

namespace Pelvedor
{
	internal class WebCallCommandHandler : CommandHandler
	{
		public WebCallCommandHandler(string name, Type commandMethodAttributeType)
			: base(name, commandMethodAttributeType)
		{
		}
	}
}
