/*
 * Lets a proxy switch the object it forwards to; T is contravariant.
 */
namespace RallaLia.Extensibility.KnowledgeObject.Flows
{
    public interface IChangeableProxy<in T>
    {
        void ChangeProxiedObject(T newProxied);
    }
}
