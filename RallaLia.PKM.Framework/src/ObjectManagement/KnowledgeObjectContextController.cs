using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.ObjectManagement
{
	/// <summary>
	/// Base class for controllers that work on a knowledge object context.
	/// </summary>
	public abstract class KnowledgeObjectContextController
	{
        /// <summary>
        /// Knowledge context instance.
        /// </summary>
        protected IKnowledgeObjectContext m_KnowledgeObjectContext = null;

        /// <summary>
        /// The knowledge object context of this controller.
        /// </summary>
        public IKnowledgeObjectContext KnowledgeObjectContext
        {
            get
            {
                // Returns the field directly, so a derived class that reassigns
                // m_KnowledgeObjectContext changes what callers see.
                return m_KnowledgeObjectContext;
            }
        }

		/// <summary>
		/// Creates a controller for the given context.
		/// </summary>
		public KnowledgeObjectContextController(IKnowledgeObjectContext context)
		{
            // The context is stored as given, with no null check, so derived controllers must not
            // assume it is set.
            m_KnowledgeObjectContext = context;
		}
	}
}
