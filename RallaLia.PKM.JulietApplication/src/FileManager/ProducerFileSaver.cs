using RallaLia.PKM.JulietApplication.Resources.Strings;
namespace RallaLia.PKM.JulietApplication.FileManager
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using System.Collections;
	using System.Collections.Generic;

	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.KnowledgeObject.Constraint;
	using RallaLia.Extensibility.KnowledgeObject.Parts;
	using RallaLia.Extensibility.N3D;
	using RallaLia.Extensibility.N3DServices;

	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.DataTransport;
	using RallaLia.PKM.Framework.FileManagement;
	using RallaLia.PKM.Framework.FileManagement.FileSaving;
	using RallaLia.PKM.Framework.ObjectManagement;
	using RallaLia.PKM.Framework.ObjectManagement.GuideManagement;
	using RallaLia.PKM.Framework.ObjectManagement.SecurityManagement;
	using RallaLia.PKM.JulietApplication.UserInterface.Components;
	using RallaLia.PKM.N3DServices;
	using RallaLia.PKM.N3DServices.KnowledgeFolder;

	using Quaranor;

	/// <summary>
	/// Provides the means to save data to a designated location from
	/// a Producer knowledge object.
	/// </summary>
	/// 
	/// <threadsafety static="true" instance="false"/>
	internal class ProducerFileSaver : FileSaverBase
	{
		/// <summary>
		/// Thrown to stop a save that must not go ahead, such as one that would exclude every part.
		/// </summary>
		internal class CancelSaveException : ApplicationException
		{
			public CancelSaveException(string message)
				: base(message)
			{
			}
		}
		/// <summary>
		/// These are resource keys looked up through Juliet.GetString; "ViewerSettings" is the key
		/// for the Mobilizer template step.
		/// </summary>
		private static readonly string SavingMessage = "SavingMessage";
		private static readonly string SavingFinished = "SavingFinished";

		private static readonly string Hierarchy = "Hierarchy";
		private static readonly string Startup = "Startup";
		private static readonly string Cameras = "Cameras";
		private static readonly string Callouts = "Callouts";
		private static readonly string Guides = "Guides";
		private static readonly string Tasks = "Tasks";
		private static readonly string Links = "Links";
		private static readonly string Labels = "Labels";
		private static readonly string Geometry = "Geometry";
		private static readonly string Parts = "Parts";
		private static readonly string Animations = "Animations";
		private static readonly string Constraints = "Constraints";
		private static readonly string Snapshots = "Snapshots";
		private static readonly string MobilizerTemplate = "ViewerSettings";
		private static readonly string FileListing = "FileListing";
		private static readonly string ExcludedParts = "ExcludedParts";
		private static readonly string SavingGeometryAddition = "SavingGeometryAddition";
		private static readonly string Flows = "Flows";

		private ModelDataManager m_ModelDataManager;
		private ProducerPartManager m_PartManager;
		private GuideDataSaver m_GuideDataSaver;
		private MobilizerSettings m_MobilizerSetting;

		/// <summary>
		/// No-op constructor
		/// </summary>
		public ProducerFileSaver()
		{
		}
		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="fileFinder">Provides files to save configurations</param>
		/// <param name="fullPath">The path to the destination knowledge object.</param>
		/// <param name="modelDataManager">The model data manager</param>
		/// <param name="partManager">Manages parts for Juliet's producer</param>
		public ProducerFileSaver(FileFinder fileFinder, string fullPath, MobilizerSettings mobilizerSettings, ModelDataManager modelDataManager, ProducerPartManager partManager)
		{
			Precondition.ArgumentNotNull(fullPath, "fullPath");
			Precondition.ArgumentNotEmpty(fullPath, "fullPath");
			// This constructor requires Mobilizer settings, but the no-op constructor leaves them
			// null, which is why the save path checks for null.
			Precondition.ArgumentNotNull(mobilizerSettings, "mobilizer settings");
			Precondition.ArgumentNotNull(modelDataManager, "modelDataManager");
			Precondition.ArgumentNotNull(partManager, "partManager");

			m_ModelDataManager = modelDataManager;
			m_PartManager = partManager;
			m_MobilizerSetting = mobilizerSettings;
			this.Initialize(fullPath, fileFinder);
		}
		/// <summary>
		/// Saves security info about files
		/// </summary>
		/// <param name="context">The target knowledge object.</param>
		/// <returns>True if configuration was successfully saved. False if the process fails for some reason.</returns>
		/// <remarks>This method assumes that the file finder has been initialized.</remarks>
		public bool SaveSecurityInformation(FileFinder fileFinder, KnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.ArgumentNotNull(context, "context");

			return this.SaveSecurityData(fileFinder, context, UserInterface.Windows.Producer.ApplicationGuid().ToString());
		}
		/// <summary>
		/// Saves knowledge object information.
		/// <paramref name="context">The knowledge object to save.</paramref>
		/// </summary>
		/// <param name="context">The target knowledge object.</param>
		/// <returns>True if configuration was successfully saved. False if the process fails for some reason.</returns>
		/// <remarks>This method assumes that the file finder has been initialized.</remarks>
		public bool SaveAboutInformation(FileFinder fileFinder, KnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.ArgumentNotNull(context, "context");

			return this.SaveAboutData(fileFinder, context);
		}
		/// <summary>
		/// Saves a configuration to the destination object location with a progress bar.
		/// </summary>
		/// <param name="context">The target knowledge object.</param>
		/// <param name="monitor">A monitor for progress update.</param>
		/// <param name="fileFinder">Provides files to save configurations</param>
		/// <returns>
		/// True if configuration was successfully saved. False if the process fails for 
		/// some reason.
		/// </returns>
		public bool SaveConfiguration(KnowledgeObjectContext context, BasicProgressMonitor monitor, FileFinder fileFinder)
		{
			return this.SaveConfigurationPrivate(context, monitor, fileFinder);
		}

		/// <summary>
		/// Saves a configuration to the destination object location.
		/// </summary>
		/// <param name="context">The target knowledge object.</param>
		/// <param name="fileFinder">Provides files to save configurations</param>
		/// <returns>
		/// True if configuration was successfully saved. False if the process fails for 
		/// some reason.
		/// </returns>
		public override bool SaveConfiguration(KnowledgeObjectContext context, FileFinder fileFinder)
		{
			return this.SaveConfigurationPrivate(context, null, fileFinder);
		}

		/// <summary>
		/// Hook method to update configurations after saving.
		/// </summary>
		/// <param name="configurations">The configurations.</param>
		/// <param name="fileFinder">Provides files to save configurations</param>
		/// <remarks>
		/// The table will contain path information and the meta data files for each
		/// configuration.
		/// 
		/// This method is meant to be invoked after all the configurations have been
		/// saved.
		/// 
		/// The derived class should override this to update configurations as needed.
		/// </remarks>
		public override void UpdateConfigurations(Hashtable configurations, FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(configurations, "configurations");
			Precondition.ArgumentNotNull(fileFinder, "fielFinder");

			base.UpdateAnimationsData(configurations, fileFinder);
			base.UpdateCalloutsData(configurations, fileFinder);
			base.UpdateCameraData(configurations, fileFinder);
			base.UpdateConstraintsData(configurations, fileFinder);
			// The guide saver exists only after SaveConfigurationPrivate has run, and
			// CleanUpResources disposes it and sets it to null.
			m_GuideDataSaver.UpdateMetadataSchemas(configurations, fileFinder);
			base.UpdateHierarchyData(configurations, fileFinder);
			base.UpdateLabelsData(configurations, fileFinder);
			base.UpdateLinksData(configurations, fileFinder);
			base.UpdateSnapshotData(configurations, fileFinder);
			base.UpdateStartUpData(configurations, fileFinder);
			base.UpdateTasksData(configurations, fileFinder);
		}


		/// <summary>
		/// Saves the current knowledge object's data to the specified destination
		/// object location.
		/// </summary>
		/// <param name="context">The target knowledge object.</param>
		/// <param name="monitor">A monitor for progress update.</param>
		/// <param name="fileFinder">Provides files to save configurations</param>
		/// <returns>
		/// True if configuration was successfully saved. False if the process fails for 
		/// some reason.
		/// </returns>
		private bool SaveConfigurationPrivate(KnowledgeObjectContext context, BasicProgressMonitor monitor, FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			
			ConfigurationProperties currentConfigurationProperties = ConfigurationsListDataLoader.GetConfigurationProperties(fileFinder, context.ActiveConfiguration.ID);

			this.PrepareSaving(context, currentConfigurationProperties, fileFinder);

			// These are the constraints that were visible before the save; exactly this set is
			// made visible again in the finally block.
			IList<IConstraint> beforeCollection = context.ConstraintManager.VisibleConstraints;
			
			try
			{
				// to prevent constraint visibility markers from being saved to the workspace
				foreach (IConstraint constraint in beforeCollection)
				{
					constraint.Visible = false;
				}

				// Save excluded parts
				if (m_MobilizerSetting != null)
				{
					if (m_MobilizerSetting.ShouldExcludeParts)
					{
						// When every part would be excluded, SaveExcludedParts throws
						// CancelSaveException before anything else is written; the finally block
						// still runs.
						base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(ExcludedParts)));
						this.SaveExcludedParts(fileFinder, context);
					}
				}

				// Save the parts data, then move parts to their home positions
				// while the model is saved. The previous positions of the parts
				// that were moved are kept in a dictionary.
				base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(Parts)));
				// Parts are saved while they are still in their current positions. They are moved
				// home only for the model save that follows.
				m_PartManager.SaveParts(fileFinder);

				Dictionary<IPart, IMatrix4x4> partHomeLocations = this.SetPartsToHomeLocation();

				try
				{
					// the model
					base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Geometry) + Juliet.GetString(SavingGeometryAddition));
					// ResaveModel is cleared only after the model saves without error, so a failed
					// save keeps the flag set.
					m_ModelDataManager.Save(fileFinder.Folder, context.ActiveConfiguration.Workspace, context.KnowledgeObject.ResaveModel);
					context.KnowledgeObject.ResaveModel = false;
				}
				finally
				{
					// Restore the part locations to their last active state.
					this.RestorePartLocations(partHomeLocations);
				}

				m_GuideDataSaver = new GuideDataSaver(EventHubKey, context);

				// Initial setups
				base.ConfigurationDataSaver.StartSavingConfiguration(fileFinder);

				// cameras
				base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(Cameras)));
				base.SaveCameraData(fileFinder);

				base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(Startup)));
				this.SaveStartUpData(fileFinder);

				base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(Hierarchy)));
				base.SaveHierarchyData(fileFinder);

				base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(Links)));
				base.SaveLinksData(fileFinder);

				base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(Labels)));
				base.SaveLabelsData(fileFinder);

				base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(Callouts)));
				base.SaveCalloutsData(fileFinder);

				base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(Guides)));
				this.SaveGuideData(fileFinder);

				base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(Flows)));
				base.SaveFlowsData(fileFinder);

				base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(Tasks)));

				base.SaveTasksData(fileFinder);

				base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(Constraints)));
				base.SaveConstraintsData(fileFinder);

				base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(Animations)));
				base.SaveAnimationsData(fileFinder);

				base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(Snapshots)));
				base.SaveSnapshotData(fileFinder);

				base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(FileListing)));
				// The file listing is generated after all data files are written, so it covers
				// them.
				Version4FileListing.Generate(fileFinder.Folder);

				if (m_MobilizerSetting != null)
				{
					base.FireUpdateStatusBarEvent(String.Format(Juliet.GetString(SavingMessage), Juliet.GetString(MobilizerTemplate)));
					m_MobilizerSetting.SaveConfiguration(fileFinder);
				}

				base.ConfigurationDataSaver.FinishSavingConfiguration(fileFinder);
			}
			finally
			{
				// Cleanup, the finished message and restoring constraint visibility run on both
				// success and failure. An exception still propagates, so a failed save never
				// returns false.
				this.CleanUpResources();
				base.FireUpdateStatusBarEvent(Juliet.GetString(SavingFinished));
				
				foreach (IConstraint constraint in beforeCollection)
				{
					constraint.Visible = true;
				}
			}

			return true;
		}
		/// <summary>
		/// Cleans up remaining resources.
		/// </summary>
		protected override void CleanUpResources()
		{
			base.CleanUpResources();

			if (m_GuideDataSaver != null)
			{
				m_GuideDataSaver.Dispose();
				m_GuideDataSaver = null;
			}
		}
		/// <summary>
		/// Sets all parts' transformation to their home position so that it is
		/// kept to the home position in saved data.
		/// </summary>
		/// <returns>A dictionary that stores previous transformation data.</returns>
		private Dictionary<IPart, IMatrix4x4> SetPartsToHomeLocation()
		{
			Dictionary<IPart, IMatrix4x4> previousTransforms = new Dictionary<IPart, IMatrix4x4>();
			
			foreach (IPart part in m_PartManager)
			{
				// Only parts that are away from home are recorded, so the restore step moves just
				// those parts back.
				if (!part.WorldTransform.Equals(part.WorldHomeLocation))
				{
					previousTransforms[part] = part.WorldTransform;
					part.SetWorldTransform(part.WorldHomeLocation, false);
				}
			}
			return previousTransforms;
		}
		/// <summary>
		/// Moves the parts back to their previous locations.
		/// </summary>
		/// <param name="previousPartLocations">Previous part locations</param>
		private void RestorePartLocations(Dictionary<IPart, IMatrix4x4> previousPartLocations)
		{
			foreach (KeyValuePair<IPart, IMatrix4x4> part in previousPartLocations)
			{
				IPart partToMove = part.Key;
				IMatrix4x4 originalTransform = part.Value;
				partToMove.SetWorldTransform(originalTransform, false);
			}
		}

		/// <summary>
		/// Saves the guide data of the knowledge object.
		/// </summary>
		/// <param name="fileFinder">File finder object for Juliet's producer</param>
		private void SaveGuideData(FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			// The guide data is written to a temporary stream first and then stored through the
			// file finder.
			using (Stream stream = base.GetTemporaryStream())
			{
				m_GuideDataSaver.SaveData(stream);
				fileFinder.SaveStream(KOFiles.Guides, stream);
			}
		}

		/// <summary>
		/// Saves excluded parts of the knowledge object.
		/// </summary>
		/// <param name="fileFinder">File finder object for Juliet's producer</param>
		/// <param name="context">The knowledge object context</param>
		private void SaveExcludedParts(FileFinder fileFinder, IKnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.ArgumentNotNull(context, "context");

			ProducerExcludedNodesManager excludedNodeManager = context.ActiveConfiguration.ExcludedNodesManager as ProducerExcludedNodesManager;
			Invariant.ObjectNotNull(excludedNodeManager, "partsManager");
			List<string> allPartNames = new List<string>();
			foreach (string partName in context.KnowledgeObject.AvailableParts.Keys)
			{
				allPartNames.Add(partName);
			}
			excludedNodeManager.CaptureInvisibleParts(allPartNames, context);

			// Excluding every available part would leave nothing to show, so the save is
			// cancelled.
			if (excludedNodeManager.ExcludedPartsCount == context.KnowledgeObject.AvailableParts.Count)
			{
				throw new CancelSaveException(Resources.Strings.JulietApplicationStrings.CannotExcludeAllPartsError);
			}

			using (Stream stream = this.GetTemporaryStream())
			{
				excludedNodeManager.Save(stream);
				fileFinder.SaveStream(KOFiles.ExcludedParts, stream);
			}
		}
	}
}
