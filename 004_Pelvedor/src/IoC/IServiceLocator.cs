using System;
using System.Collections.Generic;

namespace Pelvedor.IoC
{
	/// <summary>
	/// A container of services, registered by type and tag.
	/// </summary>
	internal interface IServiceLocator
	{
		bool EnableDependencyInjection { get; set; }

		void RegisterInstance<TService>(TService instance, object tag);

		void RegisterInstance(Type serviceType, object instance, object tag);

		void RegisterInstance(Type serviceType, object instance, object tag, object originalContainer);

		void RegisterType<TServiceType, TServiceImplementationType>(object tag, RegistrationType registrationType)
			where TServiceImplementationType : TServiceType;

		void RegisterType<TServiceType, TServiceImplementationType>(object tag, RegistrationType registrationType, bool registerIfAlreadyRegistered)
			where TServiceImplementationType : TServiceType;

		void RegisterType(Type serviceType, Type serviceImplementationType, object tag, RegistrationType registrationType, bool registerIfAlreadyRegistered, object originalContainer);

		void RegisterByServiceRegistrationAttribute();

		void RegisterByServiceRegistrationAttribute(IEnumerable<Type> types);

		void RemoveInstance(Type serviceType);

		void RemoveInstance(Type serviceType, object tag);
	}
}
