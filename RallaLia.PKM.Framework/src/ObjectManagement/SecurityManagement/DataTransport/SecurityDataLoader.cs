using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement;

namespace RallaLia.PKM.Framework.ObjectManagement.SecurityManagement.DataTransport
{
    public class SecurityDataLoader
    {
        private KnowledgeObjectContext m_KnowledgeObjectContext;

        public SecurityDataLoader(KnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");

            this.m_KnowledgeObjectContext = context;

        }

        public void LoadData(FileFinder fileFinder, Version version)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

            this.m_KnowledgeObjectContext.SecurityInformation = GetSecurityInformation(fileFinder, version);
        }

        public static SecurityInfo GetSecurityInformation(FileFinder fileFinder, Version currentVersion)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            SecurityInfo securityInfo;

            using (Stream stream = fileFinder.GetStream(KOFiles.Information))
            {
                BinaryFormatter formatter = new BinaryFormatter(
                    null,
                    new StreamingContext(StreamingContextStates.All, currentVersion));

                securityInfo = formatter.Deserialize(stream) as SecurityInfo;
            }

            const KOFiles contentHashFile = KOFiles.ContentHashCode;

            if (securityInfo == null || currentVersion < SecurityInfo.ContentHashCodeExtractedVersion)
            {
                return securityInfo;
            }

            Invariant.Check(
                fileFinder.FileExists(contentHashFile), 
                "Extra data is not found.");

            using (StreamReader reader = new StreamReader(fileFinder.GetStream(contentHashFile)))
            {
                securityInfo.ContentHashCode = reader.ReadToEnd();
            }

            return securityInfo;
        }
    }
}
