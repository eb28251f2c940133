/*
 * For each stored configuration other than the active one, loads its scene-state, snapshot and
 * task XML data, removes references to constraints that the context's constraint manager lists as
 * removed, and writes each changed document back to the path it came from.
 * RemoveInvalidConstraintsFromConfigurations drives the loop, RemoveConstraintsFromData handles
 * one data type, RetrieveXmlDocument and RetrieveXmlDataStream read through the FileFinder, and
 * the two SaveDataToXmlFile overloads serialize and store the result. The context and file finder
 * are given once at construction and shared by every step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement;
using RallaLia.PKM.Framework.ObjectManagement.StartUpManagement;
using RallaLia.PKM.Framework.ObjectManagement.TaskManagement;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement
{
	/// <summary>
	/// The constraint system updater
	/// </summary>
	class ConstraintSystemUpdater
	{
		#region Constructors

		/// <summary>
		/// Constructs a new constraint system updater.
		/// </summary>
		public ConstraintSystemUpdater(IKnowledgeObjectContext context, FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			
			this.m_Context = context;
			this.m_FileFinder = fileFinder;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Removes the invalid constraints from the configurations.
		/// </summary>
		public void RemoveInvalidConstraintsFromConfigurations(IList<ConfigurationProperties> configurations)
		{
			Precondition.ArgumentNotNull(configurations, "configurations");
			
			foreach (ConfigurationProperties configuration in configurations)
			{
				// The active configuration's ID is a string parsed into a Guid; the active
				// configuration is skipped.
				if (new Guid(this.m_Context.ActiveConfiguration.ID) != configuration.ID)
				{
					// Only configurations at version 4.0 or later are rewritten: for example, 3.9
					// is left alone, while 4.0 and 4.2 are processed.
					if (configuration.Version >= VersionToStartUpdating)
					{
						this.RemoveConstraintsFromData(configuration.ID,"SceneState");
						this.RemoveConstraintsFromData(configuration.ID,"snapshots");
						this.RemoveConstraintsFromData(configuration.ID,"task");
					}
				}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Removes the constraints reference from data provided.
		/// </summary>
		private void RemoveConstraintsFromData(Guid configurationId, string dataReferenceType)
		{
			Precondition.Check(configurationId != Guid.Empty,"invalid configuration ID.");

			// The file path depends on the configuration, the data type name and the current data
			// version.
			string dataSourcePath = ConfigurationsManager.GetDataReferencePath(this.m_FileFinder, configurationId, new DataReferenceProperties(dataReferenceType,new Version(ThreeKOKnowledgeObject.CurrentDataVersion)));

			XmlDocument dataSource = this.RetrieveXmlDocument(dataSourcePath);

			// An empty path gives an empty XmlDocument with a null DocumentElement, so nothing is
			// edited or saved.
			if (dataSource.DocumentElement != null)
			{
				// The removed constraints come from the context's manager, cast to the concrete
				// ConstraintManager.
				ICollection<IConstraint> removedConstraints = (this.m_Context.ConstraintManager as ConstraintManager).RemovedConstraints;

				// Each data type has its own saver that knows where constraints are referenced in
				// that XML layout.
				switch (dataReferenceType)
				{
					case "SceneState" :
						StartUpDataSaver.RemoveInvalidConstraintsFromXml(this.m_Context, dataSource,removedConstraints);
						break;
					case "snapshots" :
						SnapshotDataSaver.RemoveInvalidConstraintsFromXml(this.m_Context, dataSource,removedConstraints);
						break;
					case "task" :
						TaskDataSaver.RemoveInvalidConstraintsFromXml(this.m_Context, dataSource, removedConstraints);
						break;
					default :
						// Only the three type names passed by
						// RemoveInvalidConstraintsFromConfigurations reach a saver; any other name
						// fails this check.
						Invariant.Check(false,"Invalid data type");
						break;
				}


				// The edited root element overwrites the data at the same path it was loaded from.
				this.SaveDataToXmlFile(dataSourcePath, dataSource.DocumentElement);
			}

		}

		/// <summary>
		/// Loads the document from the path.
		/// </summary>
		private XmlDocument RetrieveXmlDocument(string dataPath)
		{
			Precondition.ArgumentNotNull(dataPath,"dataPath");
			
			// An empty path means the configuration has no data of this type, so an empty document
			// is returned instead of opening a stream.
			if (dataPath != string.Empty)
			{
				using(Stream dataStream = this.RetrieveXmlDataStream(dataPath))
				{
					XmlDocument document = new XmlDocument();
					document.Load(dataStream);
					return document;
				}

			}
			else
			{
				return new XmlDocument();
			}

		}

		private Stream RetrieveXmlDataStream(string dataReferecePath)
		{
			Precondition.Check(dataReferecePath != null && dataReferecePath != string.Empty,"PartsManager.RetrieveXmlDataStream: invalid data reference path.");

			// The file finder receives the data version by reference; the value it sets is not
			// used here.
			int dataVersion = 0;
			return this.m_FileFinder.GetStream(dataReferecePath, ref dataVersion);
		}

		/// <summary>
		/// Saves the xml element to the specified data path.
		/// </summary>
		private void SaveDataToXmlFile(string outputDataPath, XmlElement outputData)
		{
			Precondition.ArgumentNotNull(outputData != null, "PartsManager.SaveDataToXmlFile: outputData");
			
			XmlSerializer xmlElementSerializer = new XmlSerializer(typeof(XmlElement));

			using (MemoryStream stream = new MemoryStream())
			{
				try
				{
					// XmlSerializer reports failures as an InvalidOperationException, so the catch
					// below rethrows the more specific inner exception.
					xmlElementSerializer.Serialize(stream, outputData);
				}
				catch(InvalidOperationException customAttributeException)
				{
					// Throw the inner exception just to notify users it's a validation error. 
					throw customAttributeException.InnerException;
				}
				// The serialized bytes are handed to the stream overload, which stores them
				// through the file finder.
				this.SaveDataToXmlFile(outputDataPath, stream);
			}
		}

		private void SaveDataToXmlFile(string outputDataPath, MemoryStream outputStream)
		{
			Precondition.ArgumentNotNull(outputDataPath, "PartsManager.SaveDataToXmlFile: outputDataPath");
			Precondition.ArgumentNotNull(outputStream, "PartsManager.SaveDataToXmlFile: outputStream");
			
			m_FileFinder.SaveStream(outputDataPath, outputStream);
		}

		#endregion

		#region Static Members

		/// <summary>
		/// Version threshold compared against each configuration's version in the public method.
		/// </summary>
		static readonly Version VersionToStartUpdating = new Version(4,0);

		#endregion

		#region Private Data Members

		private IKnowledgeObjectContext m_Context;
		private FileFinder m_FileFinder;
		#endregion
	}
}
