using System;
using System.Collections.Generic;
using PLServices.Data;

namespace PLServices {
    /// <summary>
    /// The platform services by interface; the game asks only for the data center.
    /// </summary>
    public static class Services {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object> {
            { typeof(IDataCenter), new DataCenter() }
        };

        /// <summary>
        /// Returns null for a service that is not there.
        /// </summary>
        public static T GetService<T>() {
            object service;
            services.TryGetValue(typeof(T), out service);
            return (T)service;
        }
    }
}
