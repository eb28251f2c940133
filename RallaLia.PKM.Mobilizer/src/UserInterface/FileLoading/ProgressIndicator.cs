using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement.FileLoading;
using RallaLia.PKM.Mobilizer.FileLoading;
using RallaLia.PKM.N3DServices.Utilities;

namespace RallaLia.PKM.Mobilizer.UserInterface.FileLoading
{
	/// <summary>
	/// Shows the progress of a file load and lets the user cancel it.
	/// </summary>
	internal class ProgressIndicator : UserControl
	{
		#region Data Members
		private System.Windows.Forms.ProgressBar m_ProgressBar;
		private System.Windows.Forms.Button m_CancelButton;
		private System.Windows.Forms.Label m_ProgressText;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// This loader's events drive the display. Set it only through FileLoader, which moves the
		/// event subscriptions.
		/// </summary>
		private MobilizerFileLoader m_FileLoader;
		#endregion

		#region Constructors and Init
		public ProgressIndicator()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		#endregion

		#region Clean Up
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}
		#endregion

		#region Visibility
		protected override void OnVisibleChanged( EventArgs e )
		{
			// Cleared on hide so the next load starts with an empty label and the bar at 0.
			if ( !Visible )
			{
				m_ProgressText.Text = string.Empty;
				m_ProgressBar.Value = 0;
			}

			base.OnVisibleChanged( e );
		}
		#endregion

		/// <summary>
		/// This method is required for Designer support - do NOT modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_ProgressBar = new System.Windows.Forms.ProgressBar();
            this.m_ProgressText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Location = new System.Drawing.Point(233, 28);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(64, 23);
            this.m_CancelButton.TabIndex = 1;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.Click += new System.EventHandler(this.OnCancelClicked);
            // 
            // m_ProgressBar
            // 
            this.m_ProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ProgressBar.Location = new System.Drawing.Point(8, 8);
            this.m_ProgressBar.Maximum = 26;
            this.m_ProgressBar.Name = "m_ProgressBar";
            this.m_ProgressBar.Size = new System.Drawing.Size(288, 16);
            this.m_ProgressBar.Step = 1;
            this.m_ProgressBar.TabIndex = 0;
            // 
            // m_ProgressText
            // 
            this.m_ProgressText.Location = new System.Drawing.Point(8, 33);
            this.m_ProgressText.Name = "m_ProgressText";
            this.m_ProgressText.Size = new System.Drawing.Size(219, 16);
            this.m_ProgressText.TabIndex = 0;
            // 
            // ProgressIndicator
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.m_ProgressText);
            this.Controls.Add(this.m_ProgressBar);
            this.Controls.Add(this.m_CancelButton);
            this.Name = "ProgressIndicator";
            this.Size = new System.Drawing.Size(304, 56);
            this.ResumeLayout(false);

		}
		#region File loading
		/// <summary>
		/// Sets the activation and message text in our progress indicator
		/// control according to what is being loaded.
		/// </summary>
		private void SetFileLoader( MobilizerFileLoader fileLoader )
		{
			// Remove from existing file loader.
			if ( m_FileLoader != null )
			{
				// Detach from the previous loader first so its events no longer update this
				// control.
				RemoveEventHandlers();
			}

			m_FileLoader = fileLoader;

			// Add to new loader.
			if ( m_FileLoader != null )
			{
				// A null loader leaves the control detached from any loader.
				AddEventHandlers();
			}
		}

		public MobilizerFileLoader FileLoader
		{
			set
			{
				SetFileLoader( value );
			}
		}

		/// <summary>
		/// This maps directly onto the Cancel button's visibility.
		/// </summary>
		public bool ShowCancelButton
		{
			get
			{
				Precondition.ObjectNotNull( m_CancelButton, "m_CancelButton" );
				return m_CancelButton.Visible;
			}

			set
			{
				Precondition.ObjectNotNull( m_CancelButton, "m_CancelButton" );
				m_CancelButton.Visible = value;
			}
		}

		/// <summary>
		/// Add event handlers for file load events.
		/// </summary>
		private void AddEventHandlers()
		{
			Precondition.ObjectNotNull( m_FileLoader, "m_FileLoader" );
			// The monitor must exist when attaching. Removal tolerates a null monitor and skips
			// its events.
			Precondition.ObjectNotNull( m_FileLoader.LoadingMonitor, "m_FileLoader.LoadingMonitor" );

			m_FileLoader.LoadingMonitor.FileLoadCompleted
				+= new ProgressiveLoadingMonitor.FileLoadCompleteHandler( OnFileLoadCompleted );
			m_FileLoader.LoadingMonitor.FileLoadProgressChanged
				+= new ProgressiveLoadingMonitor.FileLoadProgressHandler( OnFileLoadProgressChanged );
			m_FileLoader.MetadataLoadingStarting
				+= new FileLoaderBase.MetadataLoadingHandler( OnMetadataLoadingStarting );
		}

		/// <summary>
		/// Remove event handlers for file load events.
		/// </summary>
		private void RemoveEventHandlers()
		{
			Precondition.ObjectNotNull( m_FileLoader, "m_FileLoader" );

			if ( m_FileLoader.LoadingMonitor != null )
			{
				// Unsubscribing with a new delegate instance works because delegates compare equal
				// by target and method.
				m_FileLoader.LoadingMonitor.FileLoadCompleted
					-= new ProgressiveLoadingMonitor.FileLoadCompleteHandler( OnFileLoadCompleted );
				m_FileLoader.LoadingMonitor.FileLoadProgressChanged
					-= new ProgressiveLoadingMonitor.FileLoadProgressHandler( OnFileLoadProgressChanged );
			}
			m_FileLoader.MetadataLoadingStarting
				-= new FileLoaderBase.MetadataLoadingHandler( OnMetadataLoadingStarting );
		}

		/// <summary>
		/// Delegate called back by the progressive loading monitor when geometry
		/// load progress change.
		/// </summary>
		private void OnFileLoadProgressChanged( object sender, int percentComplete )
		{
			// NOTE: Only do something with the progress event for the
			// triangulated display file.  For geometry load progress, use
			// the "shell load" display file's progress since we will only
			// ever have two parts for (unlikely) curvilinear data.
			if (m_FileLoader.LoadingMonitor.FileCount == 1 )
			{
				// This runs only when FileCount is 1. Integer math multiplies before dividing, so
				// 40% gives 6 + 40*15/100 = 12.
				m_ProgressText.Text = String.Format( GeometryProgress, percentComplete );
				m_ProgressBar.Value = BarsBeforeModel
					+ percentComplete * BarsDuringModel / 100;
			}
		}

		/// <summary>
		/// Delegate called back by the progressive loading monitor when the
		/// load of a file is completed.
		/// </summary>
		private void OnFileLoadCompleted( int fileNumber )
		{
			// The double cast keeps the fraction, so part 1 of 2 gives 6 + (int)(0.5 * 15) = 13
			// instead of 6.
			m_ProgressText.Text = String.Format( PartsProgress, fileNumber, m_FileLoader.LoadingMonitor.FileCount );
			m_ProgressBar.Value = BarsBeforeModel +
				(int)( (double)fileNumber / m_FileLoader.LoadingMonitor.FileCount * BarsDuringModel );
		}

		/// <summary>
		/// Delegate called back by the file loader when it starts loading
		/// a file's metadata.
		/// </summary>
		private void OnMetadataLoadingStarting( object sender, FileLoaderBase.MetadataLoadingEventArgs args )
		{
			string progressText = String.Empty;

			// Kinds not listed leave the bar unchanged and clear the label, because progressText
			// stays empty.
			switch ( args.KOFile )
			{
				case RallaLia.Extensibility.N3DServices.KOFiles.koFileAnimation:
				{
					progressText = AnimationsLoading;
					// Animations advance the bar two steps; each other metadata kind advances it
					// one.
					IncrementProgressBar(2);
					break;
				}
				case RallaLia.Extensibility.N3DServices.KOFiles.koFileCallout:
				{
					progressText = CalloutsLoading;
					IncrementProgressBar( 1 );
					break;
				}
				case RallaLia.Extensibility.N3DServices.KOFiles.koFileCamera:
				{
					progressText = CameraLoading;
					IncrementProgressBar( 1 );
					break;
				}
				case RallaLia.Extensibility.N3DServices.KOFiles.koFileHierarchy:
				{
					progressText = HierarchyLoading;
					IncrementProgressBar( 1 );
					break;
				}
				case RallaLia.Extensibility.N3DServices.KOFiles.koFileLabel:
				{
					progressText = LabelsLoading;
					IncrementProgressBar( 1 );
					break;
				}
				case RallaLia.Extensibility.N3DServices.KOFiles.koFileLink:
				{
					progressText = LinksLoading;
					IncrementProgressBar( 1 );
					break;
				}
				case RallaLia.Extensibility.N3DServices.KOFiles.koFileMobilizerDialog:
				{
					progressText = UILoading;
					IncrementProgressBar( 1 );
					break;
				}
				case RallaLia.Extensibility.N3DServices.KOFiles.koFileMobilizerSnapshot:
				{
					progressText = SnapshotsLoading;
					IncrementProgressBar( 1 );
					break;
				}
				case RallaLia.Extensibility.N3DServices.KOFiles.koFileStartup:
				{
					progressText = StartupLoading;
					IncrementProgressBar( 1 );
					break;
				}
				case RallaLia.Extensibility.N3DServices.KOFiles.koFileTask:
				{
					progressText = TasksLoading;
					IncrementProgressBar( 1 );
					break;
				}
				case RallaLia.Extensibility.N3DServices.KOFiles.koFileShapeGeomShape:
				{
					// The bar is set to an absolute value here rather than incremented.
					m_ProgressBar.Value = BarsDuringModel;
					progressText = String.Format( GeometryProgress, 50 );
					break;
				}
			}

			   m_ProgressText.Text = progressText;
			ApplicationHack.DoEvents();
		}

		/// <summary>
		/// Adds steps but clamps at Maximum (26), because ProgressBar.Value throws when set above
		/// Maximum. For example, 25 plus 2 gives 26, and nothing is added once the bar is full.
		/// </summary>
		private void IncrementProgressBar( int value )
		{
			if ( m_ProgressBar.Value < m_ProgressBar.Maximum )
			{
				if ( ( m_ProgressBar.Value + value ) > m_ProgressBar.Maximum )
				{
					m_ProgressBar.Value = m_ProgressBar.Maximum;
				}
				else
				{
					m_ProgressBar.Value += value;
				}
			}
		}

		/// <summary>
		/// Strings to be displayed when loading geometry data
		/// </summary>
		private static readonly string GeometryProgress =
			"Loading 3D model ({0}% complete)...";
		private static readonly string PartsProgress =
			"Loading 3D model (part {0} of {1})...";

		private static readonly string HierarchyLoading =
			"Loading hierarchy...";
		private static readonly string LinksLoading =
			"Loading links...";
		private static readonly string LabelsLoading =
			"Loading labels...";
		private static readonly string CameraLoading =
			"Loading camera...";
		private static readonly string StartupLoading =
			"Loading startup snapshot...";
		private static readonly string CalloutsLoading =
			"Loading callouts...";
		private static readonly string TasksLoading =
			"Loading tasks...";
		private static readonly string AnimationsLoading =
			"Loading animations...";
		private static readonly string SnapshotsLoading =
			"Loading snapshots...";
		private static readonly string UILoading =
			"Loading user interface template...";

		/// <summary>
		/// On the 26-step bar, steps 0 to 6 come before the model and the next 15 steps cover it.
		/// </summary>
		private static readonly int BarsBeforeModel = 6; // seemless.emd, xml files.
		private static readonly int BarsDuringModel = 15; //progressive.emd
		#endregion

		#region Cancel Event
		/// <summary>
		/// Does nothing when no loader or monitor is attached; otherwise it asks the monitor to
		/// cancel the load.
		/// </summary>
		private void OnCancelClicked( object sender, EventArgs args)
		{
			if ( m_FileLoader != null && m_FileLoader.LoadingMonitor != null )
			{
				m_FileLoader.LoadingMonitor.Cancel();
			}
		}
		#endregion
	}
}
