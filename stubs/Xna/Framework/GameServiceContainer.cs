// Stand-in for XNA Framework 3.1 (Microsoft.Xna.Framework): GameServiceContainer, the game's services by
// type. Loader threads reach it while the loop runs, so it locks.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public class GameServiceContainer : IServiceProvider
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        /// <summary>Registers provider for type; a type can be registered once.</summary>
        public void AddService(Type type, object provider)
        {
            if (type == null) throw new ArgumentNullException("type");
            if (provider == null) throw new ArgumentNullException("provider");
            if (!type.IsInstanceOfType(provider))
                throw new ArgumentException("The provider does not implement " + type.Name + ".", "provider");
            lock (services)
            {
                if (services.ContainsKey(type))
                    throw new ArgumentException("A service of type " + type.Name + " is already present.", "type");
                services.Add(type, provider);
            }
        }

        /// <summary>The provider registered for type, or null.</summary>
        public object GetService(Type type)
        {
            if (type == null) throw new ArgumentNullException("type");
            lock (services)
            {
                object provider;
                return services.TryGetValue(type, out provider) ? provider : null;
            }
        }
    }
}
