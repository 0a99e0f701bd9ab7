using System;
using System.Collections.Generic;
using Pelvedor.IoC;

namespace Pelvedor
{
	/// <summary>
	/// Holds the services of the runtime: per service type a resolver that makes it and, once made
	/// with keepInstance, the instance itself. Clear drops the instance (the next Resolve makes a
	/// new one), ClearResolver drops the registration.
	/// </summary>
	internal class ServiceRegistry
	{
		readonly object syncRoot = new object();
		readonly Dictionary<Type, Func<object>> resolvers = new Dictionary<Type, Func<object>>();
		readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

		internal void Register<TService>(Func<TService> resolver)
		{
			if (resolver == null)
				throw new ArgumentNullException("resolver");
			lock (syncRoot)
			{
				resolvers[typeof(TService)] = () => resolver();
				instances.Remove(typeof(TService));
			}
		}

		internal void Register<TService>(TService instance)
		{
			lock (syncRoot)
			{
				resolvers[typeof(TService)] = () => instance;
				instances[typeof(TService)] = instance;
			}
		}

		internal bool IsRegistered<TService>()
		{
			lock (syncRoot)
				return resolvers.ContainsKey(typeof(TService)) || instances.ContainsKey(typeof(TService));
		}

		internal TService Resolve<TService>()
		{
			return Resolve<TService>(false);
		}

		/// <exception cref="UnregisteredTypeException">Nothing is registered for TService.</exception>
		internal TService Resolve<TService>(bool keepInstance)
		{
			Func<object> resolver;
			lock (syncRoot)
			{
				object instance;
				if (instances.TryGetValue(typeof(TService), out instance))
					return (TService)instance;
				if (!resolvers.TryGetValue(typeof(TService), out resolver))
					throw new UnregisteredTypeException(typeof(TService));
			}
			var made = (TService)resolver();
			if (keepInstance)
			{
				lock (syncRoot)
				{
					object instance;
					if (instances.TryGetValue(typeof(TService), out instance))
						return (TService)instance;
					instances[typeof(TService)] = made;
				}
			}
			return made;
		}

		internal void Clear<TService>()
		{
			lock (syncRoot)
				instances.Remove(typeof(TService));
		}

		internal void ClearResolver<TService>()
		{
			lock (syncRoot)
			{
				resolvers.Remove(typeof(TService));
				instances.Remove(typeof(TService));
			}
		}
	}
}
