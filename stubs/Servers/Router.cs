// Replacement of the app's backends for this project's runs and tests: the routes that the API
// files register. An API file is a class implementing IApi; the Server finds and registers it.
using System;
using System.Collections.Generic;

namespace Pelvedor.Servers
{
    /// <summary>
    /// One replaced API: registers its routes on the server's router.
    /// </summary>
    internal interface IApi
    {
        void Register(Router router, Server server);
    }

    /// <summary>
    /// Routes by method and path prefix; the longest matching prefix wins.
    /// </summary>
    internal sealed class Router
    {
        sealed class Route
        {
            public string Method;
            public string Prefix;
            public Action<Exchange> Handler;
        }

        readonly List<Route> routes = new List<Route>();

        /// <summary>
        /// Sends requests of the method ("*" for any) whose path starts with the prefix to the
        /// handler; Exchange.Rest is the path after the prefix.
        /// </summary>
        public void Map(string method, string prefix, Action<Exchange> handler)
        {
            routes.Add(new Route { Method = method, Prefix = prefix, Handler = handler });
        }

        public bool Dispatch(Exchange exchange)
        {
            Route best = null;
            foreach (var route in routes)
            {
                if ((route.Method == "*" || string.Equals(route.Method, exchange.Method, StringComparison.OrdinalIgnoreCase))
                    && exchange.Path.StartsWith(route.Prefix, StringComparison.OrdinalIgnoreCase)
                    && (best == null || route.Prefix.Length > best.Prefix.Length))
                {
                    best = route;
                }
            }
            if (best == null)
            {
                return false;
            }
            exchange.Rest = exchange.Path.Substring(best.Prefix.Length);
            best.Handler(exchange);
            return true;
        }
    }
}
