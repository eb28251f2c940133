using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.FileInfoManagement.FileInfo;

namespace RallaLia.PKM.Framework.ObjectManagement.FileInfoManagement.DataTransport
{
	/// <summary>
	/// Holds the routines for retrieving the author information
	/// data of the .kon composite document.
	/// </summary>
	public class About3koInfoDataLoader
	{
		private KnowledgeObjectContext m_KnowledgeObjectContext;

        /// <summary>
        /// Initializes a new instance of the <i>About3koInfoDataLoader</i> class.
        /// </summary>
        /// <param name="context">The Knowledge Object context.</param>
        public About3koInfoDataLoader(KnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");
            m_KnowledgeObjectContext = context;
        }

		/// <summary>
		/// Loads the data with the specified FileFinder object and the current version.
		/// </summary>
		/// <param name="fileFinder">The FileFinder object.</param>
		/// <param name="currentVersion">The current 3Kon version.</param>
		public void LoadData(FileFinder fileFinder, System.Version currentVersion)
		{
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(currentVersion, "CurrentVersion");
			// The About3kon entry is read from the file finder and disposed after deserialization.
			using (Stream streamData = fileFinder.GetStream(KOFiles.About3kon))
			{
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                // The custom binder takes part in resolving the types named in the stream during
                // deserialization.
                binaryFormatter.Binder = new BinaryCOMBinder();
                // The current version travels as additional context state, so types deserialized
                // here can see it.
                binaryFormatter.Context = new StreamingContext(StreamingContextStates.All, currentVersion);
                // Because of the "as" cast, a payload that is not an About3koInfo leaves
                // AboutInformation null instead of throwing.
                m_KnowledgeObjectContext.AboutInformation =
                    binaryFormatter.Deserialize(streamData) as About3koInfo;	    			
			}
		}
	}
}
