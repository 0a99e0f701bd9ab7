using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Pelvedor.IoC
{
	/// <summary>
	/// Implementation of the service locator interface, implemented as a singleton and with support for
	/// tagging.
	/// </summary>
	internal class ServiceLocator : IServiceLocator
	{   
        /// <summary>
        /// This object is used as a synchronization token in a C#-safe manner during double check locking.
        /// </summary>
        private static readonly object synchronizedSingleton = new object();

        /// <summary>
		/// The singleton instance of the service locator.
		/// </summary>
		private static ServiceLocator defaultInstance;

        /// <summary>
        /// The service locator singleton.
        /// </summary>
        internal static ServiceLocator Default
        {
            get
            {
                // The unlocked check lets callers skip the lock once the instance exists; the
                // check inside the lock stops two threads that both saw null from each creating
                // one.
                if (defaultInstance == null)
                {
                    /*  Double checked locking pattern:
                        http://msdn.microsoft.com/en-us/library/ms249151.aspx#SafeNonStaticClassSingleton
                    */
                    lock (synchronizedSingleton)
                    {
                        if (defaultInstance == null)
                        {
                            defaultInstance = new ServiceLocator();
                        }
                    }
                }

                // Every caller shares this one instance, although the public constructor still
                // allows separate locators.
                return defaultInstance;
            }
        }

        /// <summary>
        /// Dictionary to hold the all services.
        /// </summary>
        private readonly Dictionary<ServiceInfo, RegisteredServiceTypeInfo> registeredTypes;

        /// <summary>
        /// Object for synchronizing access to the dictionary.
        /// </summary>
        private readonly object synchronizationToken;

        /// <summary>
        /// Flag that indicates whether dependency injection is for new service instances.
        /// </summary>
        private bool dependencyInjectionForNewServiceInstances = false;

        /// <summary>
        /// Gets or sets a value indicating whether to use dependency injection for new service instances.
        /// </summary>
        /// <value>Yes if dependency injection for new service instances.</value>
        public bool EnableDependencyInjection
        {
            get
            {
                // This flag is only stored here; nothing in this class reads it when registering
                // or removing entries.
                return this.dependencyInjectionForNewServiceInstances;
            }

            set
            {
                this.dependencyInjectionForNewServiceInstances = value;
            }
        }

        /// <summary>
		/// Initializes a new instance of the <see cref="ServiceLocator"/> class.
		/// </summary>
		/// <remarks>
		/// This object is not threadsafe but (in the light of its intended use) made the constructor thread-safe because it is quite inexpensive to do so.
		/// This is a safety measure against bugs in user code that may lead to a threading issue later on.
		/// </remarks>
		public ServiceLocator()
		{
            // The lock is per instance, so separate locators never block each other.
            this.synchronizationToken = new object();

            // initialize the dictionary
            this.registeredTypes = new Dictionary<ServiceInfo, RegisteredServiceTypeInfo>();
		}

        /// <summary>
        /// Register an instance to the container.
        /// </summary>
        /// <typeparam name="TService">Type which is registered.</typeparam>
        /// <param name="instance">Instance of type to register.</param>
        /// <param name="tag">Tagged instance name.</param>
        /// <remarks>
        /// If the type has already been registered, the new instance replaces the registered one.
        /// </remarks>
        public void RegisterInstance<TService>(TService instance, object tag)
        {
            // register the service
            this.RegisterInstance(typeof(TService), instance, tag);
        }

        /// <summary>
        /// Register an instance to the container.
        /// </summary>
        /// <param name="serviceType">Type which is registered.</param>
        /// <param name="instance">Instance of type to register.</param>
        /// <param name="tag">Tagged instance name.</param>
        /// <remarks>
        /// If the type has already been registered, the new instance replaces the registered one.
        /// </remarks>
        public void RegisterInstance(Type serviceType, object instance, object tag)
        {
            // A null original container marks a registration made directly on this locator.
            this.RegisterInstance(serviceType, instance, tag, null);
        }

        /// <summary>
        /// Register an instance to the container.
        /// </summary>
        /// <param name="serviceType">Type which is registered.</param>
        /// <param name="instance">Instance of type to register.</param>
        /// <param name="tag">Tagged instance name.</param>
        /// <param name="originalContainer">Originating service locator - meaningful for injections</param>
        /// <remarks>
        /// If the type has already been registered, the new instance replaces the registered one.
        /// </remarks>
        public void RegisterInstance(Type serviceType, object instance, object tag, object originalContainer)
        { 
            // generate service info for container key
            ServiceInfo serviceInfo = new ServiceInfo
                                      {
                                          ServiceType = serviceType,
                                          Tag = tag
            };

            // add the new instance
            lock (this.synchronizationToken)
            {
                // The indexer overwrites any entry with the same type and tag, so a later
                // registration replaces an earlier one instead of throwing.
                this.registeredTypes[serviceInfo] = new RegisteredServiceTypeInfo
                                                    {
                                                        RegistrationType = RegistrationType.Instance,
                                                        Instance = instance,
                                                        ServiceType = serviceType,
                                                        OriginalContainer = originalContainer
                };
            }
        }

        /// <summary>
        /// Registers the type in the container.
        /// </summary>
        /// <typeparam name="TServiceType">The type of the service type.</typeparam>
        /// <typeparam name="TServiceImplementationType">The type of the service implementation type.</typeparam>
        /// <param name="tag">The tag.</param>
        /// <param name="registrationType">Active registration type.</param>
        public void RegisterType<TServiceType, TServiceImplementationType>(object tag, RegistrationType registrationType)
            where TServiceImplementationType : TServiceType
        {
            // register the service type
            this.RegisterType<TServiceType, TServiceImplementationType>(tag, registrationType, true);
        }

        /// <summary>
        /// Registers the type in the container if it doesn't already exist.
        /// </summary>
        /// <typeparam name="TServiceType">The type of the service type.</typeparam>
        /// <typeparam name="TServiceImplementationType">The type of the service implementation type.</typeparam>
        /// <param name="tag">The tag.</param>
        /// <param name="registrationType">Active registration type.</param>
        /// <param name="registerIfAlreadyRegistered">Set to true to force an update of the existing registration.</param>
        public void RegisterType<TServiceType, TServiceImplementationType>(
            object tag,
            RegistrationType registrationType,
            bool registerIfAlreadyRegistered)
            where TServiceImplementationType : TServiceType
        {
            // register the service type
            this.RegisterType(typeof(TServiceType), typeof(TServiceImplementationType), tag, registrationType, registerIfAlreadyRegistered, null);
        }

        /// <summary>
        /// Registers the type in the container if it doesn't already exist.
        /// </summary>
        /// <param name="serviceType">The type of the service type.</param>
        /// <param name="serviceImplementationType">Type of the service implementation.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="registrationType">Active registration type.</param>
        /// <param name="registerIfAlreadyRegistered">Set to true to force an update of the existing registration.</param>
        /// <param name="originalContainer">The container that originally registered the type</param>
        public void RegisterType(
            Type serviceType,
            Type serviceImplementationType,
            object tag,
            RegistrationType registrationType,
            bool registerIfAlreadyRegistered,
            object originalContainer)
        {
            // create service info structure for container key
            ServiceInfo serviceInfo = new ServiceInfo
                                      {
                                          ServiceType = serviceType,
                                          Tag = tag
            };

            // Interfaces and open generic service types are accepted with any implementation type;
            // otherwise the implementation must be a concrete class. A null service or
            // implementation type throws before the lock is taken.
            if (serviceType.GetTypeInfo().IsInterface || serviceType.GetTypeInfo().ContainsGenericParameters || (serviceImplementationType.GetTypeInfo().IsClass && !serviceImplementationType.GetTypeInfo().IsAbstract))
            {
                // add the service
                lock (this.synchronizationToken)
                {
                    // Registration happens unless the caller asked to keep an existing entry and
                    // one is found under the same type and tag.
                    bool needUpdate = true;

                    // check if entry exists for interface type
                    if (registerIfAlreadyRegistered == false)
                    {
                        // do check
                        if (this.registeredTypes.ContainsKey(serviceInfo))
                        {
                            needUpdate = false;
                        }
                    }

                    // perform update
                    if (needUpdate)
                    {
                        // add the new type
                        this.registeredTypes[serviceInfo] = new RegisteredServiceTypeInfo
                                                            {
                                                                RegistrationType = registrationType,
                                                                ServiceType = serviceType,
                                                                ServiceImplementationType = serviceImplementationType,
                                                                OriginalContainer = originalContainer
                        };
                    }
                }
            }
            else
            {
                // This is thrown only when the service type is neither an interface nor open
                // generic and the implementation is abstract or not a class.
                throw new ArgumentException("serviceImplementationType should be a class and cannot be abstract.");
            }
        }

        /// <summary>
        /// Registers types in the container and searches for the the ServiceRegistrationAttribute.
        /// </summary>
        public void RegisterByServiceRegistrationAttribute()
        {
            // Only types in the assembly that holds this class are scanned.
            RegisterByServiceRegistrationAttribute(GetType().GetTypeInfo().Assembly.GetTypes());
        }

        /// <summary>
        /// Registers types in the container and searches for the the ServiceRegistrationAttribute.
        /// </summary>
        /// <param name="types">The types to register.</param>
        public void RegisterByServiceRegistrationAttribute(IEnumerable<Type> types)
        {
            // The first implemented interface becomes the key, so a type with several interfaces
            // is registered under just one of them. A type with none passes a null service type to
            // RegisterType, which throws. Existing entries are always overwritten.
            types
                .Where(t => t.GetTypeInfo().GetCustomAttributes(typeof(ServiceRegistrationAttribute)).Any())
                .Select(t => new { Type = t, Attribute = (ServiceRegistrationAttribute)t.GetTypeInfo().GetCustomAttributes(typeof(ServiceRegistrationAttribute)).First() })
                .Select(t => new { t.Type, t.Attribute.RegistrationType, Interface = t.Type.GetTypeInfo().ImplementedInterfaces.FirstOrDefault(), t.Attribute.Tag })
                .ToList()
                .ForEach(t => this.RegisterType(t.Interface, t.Type, t.Tag, t.RegistrationType, true, null));
        }

        /// <summary>
        /// Gets the service registered without a tag on the default locator.
        /// </summary>
        /// <typeparam name="TService">Type which is registered.</typeparam>
        /// <returns>The service, or the default value when none is registered.</returns>
        internal static TService Get<TService>()
        {
            return (TService)(Default.GetService(typeof(TService), null) ?? default(TService));
        }

        /// <summary>
        /// The service registered without a tag on this locator; the default value when none is.
        /// </summary>
        internal TService Resolve<TService>()
        {
            return (TService)(this.GetService(typeof(TService), null) ?? default(TService));
        }

        /// <summary>
        /// Whether a service is registered without a tag for the given type.
        /// </summary>
        internal bool IsRegistered(Type serviceType)
        {
            lock (this.synchronizationToken)
            {
                return this.registeredTypes.ContainsKey(new ServiceInfo { ServiceType = serviceType, Tag = null });
            }
        }

        /// <summary>
        /// Gets a registered service: the registered instance, the single instance (made on first
        /// use) or a new instance for per-call registrations. Null when nothing is registered.
        /// </summary>
        private object GetService(Type serviceType, object tag)
        {
            ServiceInfo serviceInfo = new ServiceInfo
                                      {
                                          ServiceType = serviceType,
                                          Tag = tag
            };

            lock (this.synchronizationToken)
            {
                RegisteredServiceTypeInfo registration;
                if (!this.registeredTypes.TryGetValue(serviceInfo, out registration))
                {
                    return null;
                }

                if (registration.RegistrationType == RegistrationType.PerCall)
                {
                    return Activator.CreateInstance(registration.ServiceImplementationType, true);
                }

                if (registration.Instance == null && registration.RegistrationType == RegistrationType.Single)
                {
                    registration.Instance = Activator.CreateInstance(registration.ServiceImplementationType, true);
                }

                return registration.Instance;
            }
        }

        /// <summary>
        /// Removes the specified instance from the service locator.
        /// </summary>
        /// <param name="serviceType">Type which is registered.</param>
        public void RemoveInstance(Type serviceType)
        {
            // remove by type with default tag
            this.RemoveInstance(serviceType, null);
        }

        /// <summary>
        /// Removes the specified instance from the service locator.
        /// </summary>
        /// <param name="serviceType">Type which is registered.</param>      
        /// <param name="tag">Tagged instance name.</param>
        public void RemoveInstance(Type serviceType, object tag)
        {
            // generate service info for container key
            ServiceInfo serviceInfo = new ServiceInfo
                                      {
                                          ServiceType = serviceType,
                                          Tag = tag
            };

            // Removing a type and tag that were never registered does nothing.
            lock (this.synchronizationToken)
            {
                // check if the type has been registered
                if (this.registeredTypes.ContainsKey(serviceInfo))
                {
                    // remove the instance
                    this.registeredTypes.Remove(serviceInfo);
                }
            }
        }
    }
}
