/*
 * An exception that reports its stored text as Message, falling back to a fixed text when none is
 * given.
 */
using System;

namespace Pelvedor
{
	internal class InvalidResourceException : Exception
	{
		private string message;

		public InvalidResourceException ()
		{
			this.message = "Invalid or missing resource";
		}

		public InvalidResourceException (string message)
		{
			this.message = message;
		}

		public override string Message
		{
			get {
				return this.message;
			}
		}
	}
}
