using System.Collections.Generic;
using System.IO;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Mobilizer.FileLoading;

namespace RallaLia.PKM.Mobilizer.Links
{
	/// <summary>
	/// Keeps the trail of files and configurations the user reached by following links, each
	/// with the viewer state it was left in, so that the previous one can be returned to.
	/// </summary>
	internal class LinksManager
	{
		private readonly Stack<ApplicationState> m_History = new Stack<ApplicationState>();
		private ApplicationState m_CurrentTag;

		/// <summary>
		/// The state saved for the document shown now; null before any link was followed.
		/// </summary>
		public ApplicationState CurrentTag
		{
			get { return m_CurrentTag; }
		}

		public bool CanNavigateBack
		{
			get { return m_History.Count > 0; }
		}

		/// <summary>
		/// An opened animation link asks for its animation to be played.
		/// </summary>
		public event PlayAnimationRequestHandler PlayAnimationRequested;

		/// <summary>
		/// An opened snapshot link asks for the view to be animated to its snapshot.
		/// </summary>
		public event AnimateToSnapshotRequestHandler AnimateToSnapshotRequested;

		/// <summary>
		/// An opened file or configuration link asks for that file and configuration to be shown.
		/// </summary>
		public event NavigateToFileHandler NavigateToFileRequested;

		/// <summary>
		/// Acts on an opened link by its type. Web, e-mail and other links are the host's, who
		/// hears of every link opened.
		/// </summary>
		public void Open(ILink link, string currentWorkingDirectory)
		{
			Precondition.ArgumentNotNull(link, "link");

			switch (link.Type)
			{
				case LinkType.Animation:
					if (PlayAnimationRequested != null)
					{
						PlayAnimationRequested(link.FileName, link);
					}
					break;
				case LinkType.Snapshot:
					if (AnimateToSnapshotRequested != null)
					{
						AnimateToSnapshotRequested(link.FileName, ((SnapshotLink)link).AnimationLength, link);
					}
					break;
				case LinkType.RALLALIA:
					if (NavigateToFileRequested != null)
					{
						// A relative file name is found beside the document the link is in.
						string file = link.FileName;
						if (!Path.IsPathRooted(file) && !MobilizerFileLoader.IsWebPath(file))
						{
							file = currentWorkingDirectory + file;
						}
						NavigateToFileRequested(file, ((ModelLink)link).ConfigurationTitle, m_CurrentTag);
					}
					break;
			}
		}

		/// <summary>
		/// Records the state of the document shown now, before a link replaces it.
		/// </summary>
		public void UpdateTag(ApplicationState state)
		{
			Precondition.ArgumentNotNull(state, "state");

			if (m_CurrentTag != null)
			{
				m_History.Push(m_CurrentTag);
			}
			m_CurrentTag = state;
		}

		/// <summary>
		/// The state to return to: the one recorded before the current one. Null when there is
		/// none.
		/// </summary>
		public ApplicationState NavigateBack()
		{
			ApplicationState state = m_CurrentTag;
			m_CurrentTag = m_History.Count > 0 ? m_History.Pop() : null;
			return state;
		}

		public void Clear()
		{
			m_History.Clear();
			m_CurrentTag = null;
		}
	}

	/// <summary>
	/// What the viewer showed: the file, the configuration and the camera.
	/// </summary>
	internal class ApplicationState
	{
		private readonly string m_FileName;
		private readonly string m_Configuration;
		private readonly API.TransformationMatrix m_CameraTransform;

		public ApplicationState(string fileName, string configuration, API.TransformationMatrix cameraTransform)
		{
			m_FileName = fileName ?? string.Empty;
			m_Configuration = configuration ?? string.Empty;
			m_CameraTransform = cameraTransform;
		}

		public string FileName
		{
			get { return m_FileName; }
		}

		public string Configuration
		{
			get { return m_Configuration; }
		}

		/// <summary>
		/// Null when no configuration was loaded.
		/// </summary>
		public API.TransformationMatrix CameraTransform
		{
			get { return m_CameraTransform; }
		}
	}
}
