/*
 * Holds service objects keyed by name or by Type. Lookups return a list, and removal takes both
 * the key and the service.
 */
using System.Collections.Generic;

namespace RallaLia.Extensibility.Plugins
{
    public interface IServicePool
    {
        void AddService(string name, object service);
        void AddService(System.Type type, object service);

        void RemoveService(string name, object service);
        void RemoveService(System.Type type, object service);

        List<object> FindServices(string name);
        List<object> FindServices(System.Type type);
    }
}
