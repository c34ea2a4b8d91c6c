/*
 * Keeps one service per ServiceType and initializes them. Services are added through Register
 * while the registry is not yet initialized, then Initialize retries their initialization pass
 * after pass until all succeed or a pass makes no progress; afterwards new services are
 * initialized on registration. Lookups hand out a service only once it counts as initialized.
 * Uninitialize drops every registration and the initialized flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using NLog;

namespace JalbeNix.ServiceRegistry
{
    class ServiceRegistry : IServiceRegistry
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Shared instance used outside unit tests.
        /// </summary>
        private static ServiceRegistry instance = new ServiceRegistry();
        /// <summary>
        /// Under an xunit runner each thread gets its own registry, so tests running in parallel do
        /// not see each other's services.
        /// </summary>
        private static ThreadLocal<ServiceRegistry> threadLocalInstance = new ThreadLocal<ServiceRegistry>(() => new ServiceRegistry());

        /// <summary>
        /// Checked once, when the type is initialized, so an xunit runner assembly loaded later is
        /// not seen.
        /// </summary>
        private static bool IsInUnitTest = AppDomain.CurrentDomain.GetAssemblies().Any(a => a.FullName.Contains("xunit.runner"));

        bool initialized;
        Dictionary<ServiceType, ServiceAdapter> services = new Dictionary<ServiceType, ServiceAdapter>();
        /// <summary>
        /// Lock for Register and Unregister only; lookups, Initialize and Uninitialize do not take
        /// it.
        /// </summary>
        object l = new object();

        private ServiceRegistry()
        {
        }

        [DebuggerDisplay("{ServiceType}")]
        class ServiceAdapter
        {
            public ServiceAdapter(IService service)
            {
                Service = service;
            }

            /// <summary>
            /// A service without IInitializableService always counts as initialized.
            /// </summary>
            public bool Initialized => !(Service is IInitializableService) || ((IInitializableService)Service).Initialized;

            public ServiceType ServiceType => Service.ServiceType;

            public void Initialize()
            {
                var service = Service as IInitializableService;
                service?.Initialize();
            }

            public IService Service { get; private set; }
        }

        public static IServiceRegistry Instance
        {
            get
            {
                if (IsInUnitTest)
                {
                    return threadLocalInstance.Value;
                }
                return instance;
            }
        }

        public IService this[ServiceType serviceType]
        {
            get
            {
                if (services.TryGetValue(serviceType, out ServiceAdapter service))
                {
                    if (!service.Initialized)
                    {
                        // Before Initialize has succeeded a miss is expected and logged as Info;
                        // afterwards it is a Warn.
                        logger.Log(initialized ? LogLevel.Warn : LogLevel.Info, "Uninitialized service requested: {0}", serviceType);
                        return null;
                    }

                    return service.Service;
                }

                logger.Log(initialized ? LogLevel.Warn : LogLevel.Info, "Unknown service requested: {0}", serviceType);
                return null;
            }
        }

        public bool TryGet(ServiceType serviceType, out IService service)
        {
            // Same checks as the indexer, but without logging.
            if (services.TryGetValue(serviceType, out ServiceAdapter adapter) && adapter.Initialized)
            {
                service = adapter.Service;
                return true;
            }

            service = null;
            return false;
        }

        public bool Initialize()
        {
            if (initialized)
            {
                // A second call after success does nothing; after a failure the flag stays false,
                // so calling again retries.
                return true;
            }

            int lastUninitialized = 0;
            int uninitialized = 0;

            // Repeats passes so that a service whose Initialize needs another service can succeed
            // once that one is ready. Example: A needs B and comes first; pass 1 leaves A
            // uninitialized (count 1, last 0), pass 2 initializes A (count 0) and the loop ends. A
            // pass with the same count as the one before also ends it.
            do
            {
                lastUninitialized = uninitialized;
                uninitialized = 0;

                // Because the dictionary is enumerated here, a service's Initialize must not
                // register or unregister services, or the enumeration throws.
                foreach (var serviceAdapter in services.Values)
                {
                    if (!serviceAdapter.Initialized)
                    {
                        serviceAdapter.Initialize();
                    }

                    if (!serviceAdapter.Initialized)
                    {
                        uninitialized++;
                    }
                }
            }
            while (uninitialized > 0 && lastUninitialized != uninitialized);

            if (uninitialized > 0)
            {
                LogUninitializedServices(uninitialized);
                return false;
            }

            initialized = true;
            return true;
        }

        internal bool Register(IService service)
        {
            lock (l)
            {
                if (services.ContainsKey(service.ServiceType))
                {
                    logger.Warn("Tried to add service two times: {0}", service.ServiceType);
                    return false;
                }

                ServiceAdapter adapter = new ServiceAdapter(service);

                // Once the registry is initialized, a new service is initialized right away; if
                // that fails, this throws and the service is not added.
                if (initialized && !adapter.Initialized)
                {
                    adapter.Initialize();
                }

                if (initialized && !adapter.Initialized)
                {
                    throw new InvalidOperationException("Only initializable services can be registered in an initialized Registry: Can't add " + service.ServiceType);
                }

                services.Add(service.ServiceType, adapter);
            }
            return true;
        }

        internal bool Unregister(ServiceType serviceType)
        {
            lock (l)
            {
                if (services.ContainsKey(serviceType))
                {
                    // The service is only dropped from the map; it is not told to uninitialize.
                    services.Remove(serviceType);
                    return true;
                }
            }
            logger.Info("Tried to unregister unknown service: {0}", serviceType);
            return false;
        }

        public void Uninitialize()
        {
            initialized = false;
            // Every service has to be registered again before the next Initialize.
            services.Clear();
        }

        private void LogUninitializedServices(int uninitialized)
        {
            StringBuilder builder = new StringBuilder();
            foreach (var serviceAdapter in services.Values)
            {
                if (!serviceAdapter.Initialized)
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(", ");
                    }

                    builder.Append(serviceAdapter.ServiceType.ToString());
                }
            }

            // Lists the types of the services still uninitialized, separated by commas.
            logger.Warn("Couldn't initialize the {0} services: {1}", uninitialized, builder);
        }
    }
}
