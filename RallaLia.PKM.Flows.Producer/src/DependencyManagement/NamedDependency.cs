/*
 * Pairs a dependency with a label, so a projector can name an object that has no name of its own,
 * such as a key frame stored at a time offset.
 */
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement
{
    public sealed class NamedDependency
    {
        private readonly object m_Dependency;

        private readonly string m_Name;

        public NamedDependency(string name, object dependency)
        {
            // Only the name is checked; the dependency may be null.
            Precondition.ArgumentNotNull(name, "name");
            m_Name = name;
            m_Dependency = dependency;
        }


        public string Name
        {
            get { return m_Name; }
        }

        public object Dependency
        {
            get { return m_Dependency; }
        }
    }
}
