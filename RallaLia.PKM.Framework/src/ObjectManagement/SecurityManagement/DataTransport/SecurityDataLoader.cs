/*
 * Loads a knowledge object's security information from its stored files and sets it on the
 * context. The information file is deserialized by a BinaryFormatter whose binder accepts only the
 * SecurityInfo type, and the given version reaches deserialization through the streaming context.
 * From ContentHashCodeExtractedVersion on, the content hash is read from its own file and set on
 * the result.
 */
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

            // Replaces whatever security information the context held, with null if the stream's
            // root object is not a SecurityInfo.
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
                formatter.Binder = new SecurityInfoBinder();

                securityInfo = formatter.Deserialize(stream) as SecurityInfo;
            }

            const KOFiles contentHashFile = KOFiles.ContentHashCode;

            // For a null result or a version below ContentHashCodeExtractedVersion, the hash file
            // is never opened and the deserialized object is returned as is.
            if (securityInfo == null || currentVersion < SecurityInfo.ContentHashCodeExtractedVersion)
            {
                return securityInfo;
            }

            // From that version on, the hash file must exist, or this check fails before any read.
            Invariant.Check(
                fileFinder.FileExists(contentHashFile), 
                "Extra data is not found.");

            using (StreamReader reader = new StreamReader(fileFinder.GetStream(contentHashFile)))
            {
                // The whole file text becomes the hash, including any trailing newline.
                securityInfo.ContentHashCode = reader.ReadToEnd();
            }

            return securityInfo;
        }

        /// <summary>
        /// Only allows the security information type, the one the saver writes, to be created
        /// when deserializing the security file.
        /// </summary>
        private sealed class SecurityInfoBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the full type name is compared and assemblyName is ignored, so any other
                // type in the stream throws.
                if (typeName != typeof(SecurityInfo).FullName)
                {
                    throw new SerializationException("Unexpected type in security information: " + typeName);
                }
                return typeof(SecurityInfo);
            }
        }
    }
}
