using System;

namespace Pelvedor.IoC
{
	[Serializable]
	internal class RegistrationException : Exception
	{

		#region constructors

		public RegistrationException() : base("The implementing type cannot be registered for the declaring type.") { }

		public RegistrationException(string message) : base(message) { }

		#endregion

	}
}
