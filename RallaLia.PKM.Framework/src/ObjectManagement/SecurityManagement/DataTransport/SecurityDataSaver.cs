/*
 * Writes a knowledge object's security data into its file set when the file is created. SaveData
 * first refreshes the SecurityInfo held by the context: it recomputes the content hash code and,
 * for locked files, the producer encryption. It then passes that object to
 * SaveSecurityInformation. That method writes a binary-serialized copy to the security information
 * file and the hash code as plain text to a separate hash code file.
 */
#region Using Directives
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary ;
using Grain = RallaLia.PKM.Framework ;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.N3DServices;
#endregion

namespace RallaLia.PKM.Framework.ObjectManagement.SecurityManagement.DataTransport
{
	/// <summary>
	/// Remarks:
	/// Use to save the serialized object during File Creation
	/// </summary>
	public class SecurityDataSaver
	{
		/// <summary>
		/// Source of the SecurityInfo that SaveData updates; it is set once, in the constructor.
		/// </summary>
		private KnowledgeObjectContext m_KnowledgeObjectContext;

		public SecurityDataSaver(KnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(context, "context");

			m_KnowledgeObjectContext = context;
		}

		public void SaveData(Grain.FileManagement.FileFinder fileFinder, string producerKey)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.ArgumentNotNull(producerKey, "producerKey") ;
			Precondition.ArgumentNotEmpty(producerKey, "producerKey") ;

			// The hash is recomputed before serialization, so both saved files carry the current
			// value.
			SecurityInfo securityData = GetUpdatedSecurityDataForSaving(fileFinder, producerKey);
		
			SaveSecurityInformation(fileFinder, securityData);
		}

		public static void SaveSecurityInformation(Grain.FileManagement.FileFinder fileFinder, SecurityInfo securityData)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder") ;
			Precondition.ArgumentNotNull(securityData, "securityData") ;

			using (System.IO.Stream stream = new MemoryStream())
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.TypeFormat = FormatterTypeStyle.TypesWhenNeeded;
				formatter.Serialize(stream, securityData);

				fileFinder.SaveStream(KOFiles.SecurityInformationFile, stream);
			}

			// The hash code goes into its own file as text, because SecurityInfo's serialized form
			// does not include it.
			using (StreamWriter contentHashCodeWriter = new StreamWriter(new MemoryStream()))
			{
				// AutoFlush pushes the written text into the MemoryStream before SaveStream reads
				// BaseStream; without it, the buffered text could be missing from the saved
				// stream.
				contentHashCodeWriter.AutoFlush = true ;
			
				contentHashCodeWriter.Write(securityData.ContentHashCode) ;
			
				fileFinder.SaveStream(KOFiles.HashCodeFile, contentHashCodeWriter.BaseStream) ;
			}
		}

		private SecurityInfo GetUpdatedSecurityDataForSaving(Grain.FileManagement.FileFinder fileFinder, string producerKey)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.ArgumentNotNull(producerKey, "producerKey") ;
			Precondition.ArgumentNotEmpty(producerKey, "producerKey") ;
			Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext") ;
			
			SecurityInfo securityInfo = m_KnowledgeObjectContext.SecurityInformation;

			securityInfo.UpdateContentHashCode(fileFinder);
			// Producer encryption is refreshed only for locked files; for other files the stored
			// value is kept as it is.
			if(securityInfo.Is3koLocked)
			{
				securityInfo.UpdateProducerEncryption(producerKey) ;
			}
	
			return securityInfo ;
		}
	}
}
