/*
 * Borderless modal window that shows progress while a file loader loads one configuration into a
 * knowledge-object context. The ShowDialog overload stores the loader, the context and the
 * configuration, then opens the form modally. OnShown then runs the load synchronously, advancing
 * the bar and naming the current part of the file on each metadata-loading event the loader
 * raises. When loading ends or fails, the window drops its references and closes, which returns
 * control to ShowDialog with the success flag.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.JulietApplication.FileManager;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.SecurityManagement;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.FileManagement.FileLoading;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	public class FileLoadProgressWindow : System.Windows.Forms.Form
	{
		public bool IsSuccessful { get { return m_IsSuccessful; } }
		private bool m_IsSuccessful;

		public FileLoadProgressWindow()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		// For now, just call this and tag on what we have to do when loading is complete
		public bool ShowDialog(IWin32Window owner, FileLoaderBase fileLoader, KnowledgeObjectContext context, ConfigurationProperties configurationLoad)
		{
			Precondition.ArgumentNotNull(owner, "owner");
			Precondition.ArgumentNotNull(fileLoader, "fileLoader");
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(configurationLoad, "configurationLoad");

			m_ConfigurationToLoad = configurationLoad;
			m_FileLoader = fileLoader;
			m_Context = context;

			// Show the dialog, OK will trigger argument processing
			base.ShowDialog(owner);
			return m_IsSuccessful;
		}
			
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		
			base.OnPaintBackground (e);
			// The form has no system border, so a raised 3D border is drawn around the client
			// area.
			ControlPaint.DrawBorder3D(e.Graphics, this.ClientRectangle, Border3DStyle.Raised);
		}

		
		protected override void OnShown(EventArgs e)
		{
			base.OnShown (e);

			Precondition.ObjectNotNull(m_FileLoader, "m_FileLoader");
			Precondition.ObjectNotNull(m_ConfigurationToLoad, "m_ConfigurationToLoad");
			Precondition.ObjectNotNull(m_Context, "m_ConfigurationToLoad");

			// Removing the handler before adding it keeps at most one subscription if the window
			// is shown again with the same loader.
			m_FileLoader.MetadataLoadingStarting -= new FileLoaderBase.MetadataLoadingHandler(OnMetadataLoadingStarting);
			m_FileLoader.MetadataLoadingStarting += new FileLoaderBase.MetadataLoadingHandler(OnMetadataLoadingStarting);

			if (this.Owner  != null)
				this.Owner.Update();
			this.Update();

			// The load runs on the UI thread, so the window repaints only through the explicit
			// Update calls in the event handler.
			try
			{
				// successful tells us whether to close the file
				m_IsSuccessful = m_FileLoader.LoadConfiguration(m_ConfigurationToLoad, m_Context);
                // Fills the bar on success even if fewer metadata events fired than its Maximum of
                // 14.
                m_LoadProgressBar.Value = m_LoadProgressBar.Maximum;
			}
			catch (Quaranor.Exceptions.BadPath bad_path_exception)
			{
				ErrorManager.HandleError(Resources.Strings.JulietApplicationStrings.FileCorruptOrInvalid, bad_path_exception);
				m_IsSuccessful = false;
			}
			catch (XmlException xml_exception)
			{
				ErrorManager.HandleError(Resources.Strings.ErrorMessages.FileOpenInvalid, xml_exception);
				m_IsSuccessful = false;
			}
			catch (NullReferenceException null_reference_exception)
			{
				ErrorManager.HandleError(Resources.Strings.ErrorMessages.FileOpenInvalid, null_reference_exception);
				m_IsSuccessful = false;
			}
			catch (Exception exception)
			{
				ErrorManager.HandleError(String.Empty, exception);
				m_IsSuccessful =false;
			}
			finally
			{
				// Unsubscribes and clears the loader and context whether or not loading succeeded;
				// Close then ends the modal loop.
				m_FileLoader.MetadataLoadingStarting -= new FileLoaderBase.MetadataLoadingHandler(OnMetadataLoadingStarting);
				m_Context = null;
				// Done with the file loader, clean it up
				m_FileLoader = null;

				this.Close();
			}
		}

		//This method can be messed with to help speed up loading by not updating this dialog anymore.
		private void OnMetadataLoadingStarting(object sender, FileLoaderBase.MetadataLoadingEventArgs args)
		{	
			m_LoadedReferenceText.Text = KOMetaTypeToString(args.KOFile);
			// Each event advances the bar by one; its Maximum of 14 equals the number of metadata
			// types the switch below names.
			m_LoadProgressBar.Value += 1;
		
			if (Owner != null)
				Owner.Update();
			Update();
		}

		//This method can be messed with to help speed up loading by not updating this dialog anymore.
		private string KOMetaTypeToString(KOFiles metadataType)
		{
			switch (metadataType)
			{
				case KOFiles.Cameras:
					return JulietApplicationStrings.Cameras;

				case KOFiles.StartupState:
					return JulietApplicationStrings.Startup;

				case KOFiles.Geometry:
					return JulietApplicationStrings.Geometry;

				case KOFiles.Parts:
					return JulietApplicationStrings.Parts;

				case KOFiles.Hierarchy:
					return JulietApplicationStrings.Hierarchy;

				case KOFiles.Guides:
					return JulietApplicationStrings.Guides;

				case KOFiles.Links:
					return JulietApplicationStrings.Links;

				case KOFiles.Labels:
					return JulietApplicationStrings.Labels;

				case KOFiles.Callouts:
					return JulietApplicationStrings.Callouts;

				case KOFiles.Tasks:
					return JulietApplicationStrings.Tasks;

				case KOFiles.Animations:
					return JulietApplicationStrings.Animations;

				case KOFiles.Constraints:
					return JulietApplicationStrings.Constraints;

				case KOFiles.Snapshots:
					return JulietApplicationStrings.Snapshots;

				case KOFiles.Flow:
					return JulietApplicationStrings.Flows;

			}
			// Types not in the switch fail the invariant check; if that check returns, the label
			// text becomes null.
			Invariant.Check(false, "Loading of this type is not supported.");
			return null;
		}

		private void DisplayMessage(string message)
		{
			MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		#region Windows Form Designer
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		private System.ComponentModel.IContainer components;
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null)
					components.Dispose();

			base.Dispose( disposing );
		}


		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileLoadProgressWindow));
            this.m_LoadedReferenceText = new System.Windows.Forms.Label();
            this.m_LoadingLabel = new System.Windows.Forms.Label();
            this.m_LoadProgressBar = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // m_LoadedReferenceText
            // 
            resources.ApplyResources(this.m_LoadedReferenceText, "m_LoadedReferenceText");
            this.m_LoadedReferenceText.Name = "m_LoadedReferenceText";
            this.m_LoadedReferenceText.UseWaitCursor = true;
            // 
            // m_LoadingLabel
            // 
            resources.ApplyResources(this.m_LoadingLabel, "m_LoadingLabel");
            this.m_LoadingLabel.Name = "m_LoadingLabel";
            this.m_LoadingLabel.UseWaitCursor = true;
            // 
            // m_LoadProgressBar
            // 
            resources.ApplyResources(this.m_LoadProgressBar, "m_LoadProgressBar");
            this.m_LoadProgressBar.Maximum = 14;
            this.m_LoadProgressBar.Name = "m_LoadProgressBar";
            this.m_LoadProgressBar.UseWaitCursor = true;
            // 
            // FileLoadProgressWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_LoadedReferenceText);
            this.Controls.Add(this.m_LoadingLabel);
            this.Controls.Add(this.m_LoadProgressBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FileLoadProgressWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.UseWaitCursor = true;
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		#region User Data

		// The main file loader
		private FileLoaderBase m_FileLoader;
		private ConfigurationProperties m_ConfigurationToLoad;
		private KnowledgeObjectContext m_Context;

		private System.Windows.Forms.Label m_LoadedReferenceText;
		private System.Windows.Forms.Label m_LoadingLabel;
		private System.Windows.Forms.ProgressBar m_LoadProgressBar;
		#endregion
	}
}
