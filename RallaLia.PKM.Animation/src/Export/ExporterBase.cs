using System;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Animation.Export.UserInterface;
using RallaLia.PKM.Animation.Player;
using RallaLia.PKM.Animation.Resources.Strings;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Animation.Export
{
	/// <summary>
	/// Base of the animation exporters: asks for the options, then runs the export of the current
	/// animation behind a progress window that can cancel it.
	/// </summary>
	public abstract class ExporterBase : IDisposable
	{
		private readonly AnimationManager m_AnimationManager;
		private AnimationController m_AnimationController;
		private ProgressWindow m_ProgressWindow;
		private string m_OutputLocation = string.Empty;

		protected ExporterBase(AnimationManager animationManager)
		{
			Precondition.ArgumentNotNull(animationManager, "animationManager");
			Precondition.ObjectNotNull(animationManager.CurrentKeyFrameDictionary, "CurrentKeyFrameDictionary");
			m_AnimationManager = animationManager;
			m_AnimationController = new AnimationController(animationManager);
		}

		/// <summary>Writes the export; throws ExportException when it fails or is cancelled.</summary>
		public abstract void ExecuteExport();

		/// <summary>Asks a running export to stop.</summary>
		public abstract void Cancel();

		protected abstract DialogResult ShowOptionsDialog();

		/// <summary>The name of the export format, shown in the progress window.</summary>
		protected abstract string ExportType { get; }

		/// <summary>The folder the export goes to.</summary>
		public string OutputLocation
		{
			get { return m_OutputLocation; }
			set { m_OutputLocation = value; }
		}

		protected string AnimationName
		{
			get { return m_AnimationManager.CurrentKeyFrameDictionary.Name; }
		}

		protected AnimationController AnimationController
		{
			get { return m_AnimationController; }
		}

		protected object EventHubKey
		{
			get { return m_AnimationManager.EventHubKey; }
		}

		/// <summary>The current animation's sounds, for formats that carry audio.</summary>
		protected ISoundManager SoundCollection
		{
			get { return m_AnimationManager.Engine.CurrentSoundManager; }
		}

		/// <summary>Shows the options; when confirmed runs the export with its progress window.</summary>
		public void Export()
		{
			if (ShowOptionsDialog() != DialogResult.OK)
			{
				return;
			}
			using (m_ProgressWindow = new ProgressWindow())
			{
				m_ProgressWindow.Text = Messages.ExportProgressWindowCaption;
				m_ProgressWindow.ExportType = ExportType;
				m_ProgressWindow.CancelClicked += OnCancelClicked;
				m_ProgressWindow.Show();
				try
				{
					ExecuteExport();
				}
				catch (ExportException e)
				{
					MessageBox.Show(e.Message, Messages.ExportProgressWindowCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				finally
				{
					m_ProgressWindow.Close();
					m_ProgressWindow = null;
				}
			}
		}

		private void OnCancelClicked(object sender, EventArgs e)
		{
			if (MessageBox.Show(Messages.ExportCancelConfirmMessage, Messages.ExportProgressWindowCaption,
				MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				m_ProgressWindow.Status = Messages.ExportProgressCancelingMessage;
				Cancel();
			}
		}

		/// <summary>Reports the progress (0 to 1) and a status line to the progress window, if shown.</summary>
		protected void ProgressCallback(double progress, string status)
		{
			if (m_ProgressWindow == null)
			{
				return;
			}
			m_ProgressWindow.Progress = (int)(progress * 100);
			m_ProgressWindow.Status = status;
			Application.DoEvents();
		}

		public virtual void Dispose()
		{
			m_AnimationController = null;
		}
	}
}
