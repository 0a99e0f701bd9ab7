/*
 * Records a service registered as a ready-made object instead of a type to construct.
 */
using System;

namespace Pelvedor.IoC
{
	internal class RegisteredServiceInstanceInfo : RegisteredServiceTypeInfo
	{
		internal object ImplementingInstance { get; private set; }

		/// <summary>
		/// The implementing type comes from implementingInstance.GetType(), so the instance must
		/// not be null.
		/// </summary>
		public RegisteredServiceInstanceInfo(Type declaringType, object implementingInstance,
			RegistrationType registrationType, object tag, object originalContainer)
			: base(declaringType, implementingInstance.GetType(), tag, registrationType, originalContainer)
		{
			ImplementingInstance = implementingInstance;
		}
	}
}
