using System.Collections.Generic;
using RallaLia.PKM.Diagnostics;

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
