using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Mobilizer.UserInterface.Tasks;

namespace RallaLia.PKM.Mobilizer.UserInterface.Explorers
{
	/// <summary>
	/// The user control that represents the Mobilizer task explorer window.
	/// </summary>
	internal class TaskExplorer : UserControl
	{
		public TaskExplorerBar TaskExplorerBar
		{
			get
			{
				Invariant.ObjectNotNull( m_ExplorerBar, "task explorer bar in TaskExplorer" );
				return m_ExplorerBar;
			}
		}

		/// <summary>
		/// The header starts inactive unless this control is both focused and enabled. After that,
		/// the explorer bar's focus events set the header state.
		/// </summary>
		public TaskExplorer()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Make sure the title bar is set initially to the right active state.
			SetTitleBarInitialState();

			// Add some event notifications.
			m_ExplorerBar.GotFocus += new EventHandler( OnTaskExplorerBarGotFocus );
			m_ExplorerBar.LostFocus += new EventHandler( OnTaskExplorerBarLostFocus );
			m_TitleBarArea.Click += new EventHandler( OnTitleBarAreaClick );
		}

		/// <summary>
		/// This method is required for Designer support - do NOT modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_TitleBarArea = new RallaLia.PKM.Mobilizer.UserInterface.ExplorerTitleBar();
            this.m_ExplorerBar = new RallaLia.PKM.Mobilizer.UserInterface.Tasks.TaskExplorerBar();
            this.SuspendLayout();
            // 
            // m_TitleBarArea
            // 
            this.m_TitleBarArea.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TitleBarArea.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_TitleBarArea.Location = new System.Drawing.Point(0, 0);
            this.m_TitleBarArea.Name = "m_TitleBarArea";
            this.m_TitleBarArea.Size = new System.Drawing.Size(150, 16);
            this.m_TitleBarArea.TabIndex = 0;
            this.m_TitleBarArea.Text = "Tasks";
            // 
            // m_ExplorerBar
            // 
            this.m_ExplorerBar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ExplorerBar.BackColor = System.Drawing.SystemColors.Window;
            this.m_ExplorerBar.Location = new System.Drawing.Point(0, 16);
            this.m_ExplorerBar.Name = "m_ExplorerBar";
            this.m_ExplorerBar.ParentMobilizer = null;
            this.m_ExplorerBar.Size = new System.Drawing.Size(150, 134);
            this.m_ExplorerBar.TabIndex = 1;
            // 
            // TaskExplorer
            // 
            this.Controls.Add(this.m_TitleBarArea);
            this.Controls.Add(this.m_ExplorerBar);
            this.Name = "TaskExplorer";
            this.ResumeLayout(false);

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The header state is checked again on every enable change, so a disabled panel always
		/// shows the inactive header.
		/// </summary>
		protected override void OnEnabledChanged( EventArgs args )
		{
			SetTitleBarInitialState();

			base.OnEnabledChanged( args );
		}

		/// <summary>
		/// This reads this control's own Focused, not the explorer bar's. Once the bar takes focus,
		/// its GotFocus and LostFocus handlers decide the header state.
		/// </summary>
		private void SetTitleBarInitialState()
		{
			if ( Focused && Enabled )
			{
				m_TitleBarArea.SetActiveState( true );
			}
			else
			{
				m_TitleBarArea.SetActiveState( false );
			}
		}

		private void OnTaskExplorerBarGotFocus( object sender, EventArgs unused )
		{
			m_TitleBarArea.SetActiveState( true );
		}

		private void OnTaskExplorerBarLostFocus( object sender, EventArgs unused )
		{
			m_TitleBarArea.SetActiveState( false );
		}

		/// <summary>
		/// The title bar is kept out of the tab order. Clicking it hands focus to the bar, and the
		/// bar's GotFocus then makes the header active.
		/// </summary>
		private void OnTitleBarAreaClick( object sender, EventArgs unused )
		{
			// Clicking on the title bar transfers the focus to the explorer bar control
			m_ExplorerBar.Focus();
		}

		private System.ComponentModel.Container components = null;

		private RallaLia.PKM.Mobilizer.UserInterface.ExplorerTitleBar m_TitleBarArea;
		private RallaLia.PKM.Mobilizer.UserInterface.Tasks.TaskExplorerBar m_ExplorerBar;
	}
}
