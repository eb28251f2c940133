/*
 * Holds the about text, viewer-load flag and evaluation flag of a 3ko model, and serializes them
 * all as one byte array under a single key. GetObjectData writes the fields with a BinaryWriter in
 * a fixed order. The protected constructor reads them back in that same order. It reads the
 * evaluation flag only when the streaming context carries a Version of 6.0 or later.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Permissions;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.FileInfoManagement.FileInfo
{
	/// <summary>
	/// About information stored with a 3ko model.
	/// </summary>
	[Serializable()]
	public class About3koInfo : ISerializable
	{
		#region Fields

		/// <summary>
		/// Starts empty, but the constructor and the setter both reject null or empty names, so a
		/// constructed instance always has a name.
		/// </summary>
		private string	m_ModelName	= String.Empty;
		private string	m_AboutInfo	= String.Empty;
		private bool	m_ShowOnViewerLoad;
		private bool    m_IsEvalVersion;

		// Serialization

		private static readonly string AboutInfoKey = "AboutInfo";
		/// <summary>
		/// Data versions at or above this one carry the evaluation flag. For older data,
		/// m_IsEvalVersion keeps its default of false.
		/// </summary>
		private static readonly string EvalFlagIncluded = "6.0";

		#endregion

		#region Properties

		public string	ModelName
		{
			get
			{
				return m_ModelName;
			}
			set
			{
				Precondition.Check(!String.IsNullOrEmpty(value),
					"ModelName cannot be null or empty.");

				m_ModelName = value;
			}
		}

		public string	AboutInfo
		{
			get
			{
				return m_AboutInfo;
			}
			set
			{
				Precondition.ArgumentNotNull(value, "AboutInfo");

				m_AboutInfo	= value;
			}
		}

		public bool		ShowOnViewerLoad
		{
			get
			{
				return m_ShowOnViewerLoad;
			}
			set
			{
				m_ShowOnViewerLoad	= value;
			}
		}

        public bool IsEvalVersion
        {
            get
            {
                return m_IsEvalVersion;
            }
            set
            {
                m_IsEvalVersion = value;
            }
        }

		#endregion // Properties

		public About3koInfo(string modelName)
		{
			Precondition.Check(!String.IsNullOrEmpty(modelName),
				"Model name cannot be null or empty.");

			m_ModelName	= modelName;
		}

		#region ISerializable Members

		[SecurityPermission(SecurityAction.LinkDemand,
			 Flags=SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info,
			StreamingContext context)
		{
			// The write order here (name, about text, show flag, eval flag) must match the read
			// order in the deserialization constructor.
			using (MemoryStream ms = new MemoryStream())
			using (BinaryWriter bw = new BinaryWriter(ms))
			{
				bw.Write(m_ModelName);
				bw.Write(m_AboutInfo);
				bw.Write(m_ShowOnViewerLoad);
                bw.Write(m_IsEvalVersion);

				bw.Flush();

				info.AddValue(AboutInfoKey, ((MemoryStream) bw.BaseStream).ToArray(), typeof(byte[]));
			}
		}

		protected About3koInfo(SerializationInfo info,
			StreamingContext context)
		{
			byte[] array	= info.GetValue(AboutInfoKey, typeof(byte[])) as byte[];

			using (MemoryStream ms = new MemoryStream(array))
			using (BinaryReader br = new BinaryReader(ms))
			{
				m_ModelName	= br.ReadString();

				// at least the most simple round trip operation is failing
				// if we have no model name, so check for it as a postcondition
				Postcondition.Check(!String.IsNullOrEmpty(m_ModelName),
					"Model name cannot be null or empty.");

				m_AboutInfo	= br.ReadString();
				m_ShowOnViewerLoad	= br.ReadBoolean();

                // The caller must supply a Version as StreamingContext.Context.
                Invariant.Check(context.Context is Version,
                    "Context must be a Version object");
                Version currDataVersion = context.Context as Version;
                // For example, data version 5.2 skips the read, while 6.0 or 6.1 reads the flag.
                if (currDataVersion >= new Version(EvalFlagIncluded))
                {
                    m_IsEvalVersion = br.ReadBoolean(); 
                }
			}
		}

		#endregion
	}
}
