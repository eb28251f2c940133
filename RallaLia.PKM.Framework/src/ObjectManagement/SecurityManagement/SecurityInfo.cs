/*
 * Holds a file's lock flag, password hash, content hash code and producer encryption, and controls
 * how they are serialized. GetObjectData packs the lock flag, password and producer encryption
 * into one byte array stored under a single key. The protected constructor reads that array back.
 * It uses the Version passed as the streaming context to skip or read fields that older formats
 * stored in the same array.
 */
using System;
using System.IO;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Runtime.Serialization;
using RallaLia.PKM.Diagnostics;
using Grain = RallaLia.PKM.Framework;

namespace RallaLia.PKM.Framework.ObjectManagement.SecurityManagement
{
	[Serializable()]
	public class SecurityInfo : ISerializable
	{
		private static readonly string SecurityInfoKey = "SecurityInfo";
		private bool m_Is3koLocked;
		private string m_Password = string.Empty;
		private string m_ContentHashCode = string.Empty;
		private string m_ProducerEncryption = string.Empty;
		/// <summary>
		/// Formats below 6.0 wrote an extra boolean after the password, and formats below 8.0 also
		/// stored the content hash code inline.
		/// </summary>
		private static readonly Version DataIntegrityMonitorRemovedVersion = new Version(6, 0);
		internal static readonly Version ContentHashCodeExtractedVersion = new Version(8, 0);

		public bool Is3koLocked
		{
			get { return m_Is3koLocked; }
			set { m_Is3koLocked = value; }
		}
		public string Password
		{
			get { return m_Password; }
			set 
			{
				Precondition.ArgumentNotNull(value, "Password") ;

				// Stores the result of SecurityEngine.ComputeHashCode, so the getter does not
				// return the value that was assigned.
				m_Password = SecurityEngine.ComputeHashCode(value);
			}
		}
		public string ContentHashCode
		{
			get {return m_ContentHashCode ;}
			internal set {m_ContentHashCode = value ;}
		}
		public string ProducerEncryption
		{
			get { return m_ProducerEncryption; }
		}
		public SecurityInfo()
		{
		}
		public void UpdateContentHashCode(Grain.FileManagement.FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			
			m_ContentHashCode = SecurityEngine.GetCurrentContentHashCode(fileFinder);
		}
		public void UpdateProducerEncryption(string activationKey)
		{
			Precondition.ArgumentNotNull(activationKey, "activationKey");
			Precondition.ArgumentNotEmpty(activationKey, "activationKey");

			m_ProducerEncryption = SecurityEngine.EncryptData(activationKey); 
		}
		public void ClearPassword()
		{
			m_Password = string.Empty;

		}
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Version version = (Version)context.Context;
			using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
			{
				writer.Write(m_Is3koLocked);
				writer.Write(m_Password);
				writer.Write(m_ProducerEncryption);
				writer.Flush();
				// The content hash code is left out here because SecurityDataSaver writes it to a
				// separate file.
				info.AddValue(SecurityInfoKey, ((MemoryStream)writer.BaseStream).ToArray(), typeof(byte[]));
			}
		}
		protected SecurityInfo(SerializationInfo info, StreamingContext context)
		{
			byte[] buffer = (byte[])info.GetValue(SecurityInfoKey, typeof(byte[]));
			using (BinaryReader reader = new BinaryReader(new MemoryStream(buffer)))
			{
				m_Is3koLocked = reader.ReadBoolean();
				m_Password = reader.ReadString();
				Invariant.Check(context.Context is Version, "Context must be a Version object.");
				Version version = (Version)context.Context;
				// Example: version 5.0 reads the flag, the password, the dropped boolean, the hash
				// code and then the producer encryption. Version 7.0 skips the boolean. Version
				// 8.0 and later read only the flag, the password and the producer encryption,
				// which matches what GetObjectData writes.
				if (version < DataIntegrityMonitorRemovedVersion)
				{
					reader.ReadBoolean();
				}
				if (version < ContentHashCodeExtractedVersion)
				{
					m_ContentHashCode = reader.ReadString();
				}
				m_ProducerEncryption = reader.ReadString();
			}
		}
	}
}
