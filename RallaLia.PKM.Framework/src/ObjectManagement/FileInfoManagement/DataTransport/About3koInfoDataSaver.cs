using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.Framework.ObjectManagement.FileInfoManagement.DataTransport
{
	/// <summary>
	/// Holds the routines for saving the Author 
	/// Information data of the .kon composite document.
	/// </summary>
	public class About3koInfoDataSaver
	{
		private KnowledgeObjectContext m_KnowledgeObjectContext;

		/// <summary>
		/// Initializes a new instance of the <i>About3koInfoDataSaver</i> class.
		/// </summary>
		/// <param name="context">The context.</param>
		public About3koInfoDataSaver(KnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull( context, "context" );
			m_KnowledgeObjectContext = context;
		}

        /// <summary>
        /// Saves the data with the specified FileFinder object.
        /// </summary>
        /// <param name="fileFinder">The FileFinder object.</param>
        public void SaveData(FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // The stream is disposed even when an invariant below fails.
            using (Stream aboutInfoStream = StreamUtil.CreateNewStream())
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // Type information is written only where the declared type does not determine it.
                // The loader must therefore resolve the same types.
                binaryFormatter.TypeFormat = FormatterTypeStyle.TypesWhenNeeded;
                Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
                // Saving with no AboutInformation in the context fails here, before anything is
                // written.
                Invariant.ObjectNotNull(m_KnowledgeObjectContext.AboutInformation, "AboutInformation");
                binaryFormatter.Serialize(aboutInfoStream, m_KnowledgeObjectContext.AboutInformation);
                // The stream is fully serialized before SaveStream stores it under the About3kon
                // entry.
                fileFinder.SaveStream(KOFiles.About3kon, aboutInfoStream);
            }
        }
	}
}
