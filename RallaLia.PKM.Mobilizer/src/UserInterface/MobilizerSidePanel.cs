/*
 * Stacks four panels (parts explorer, properties explorer, animation player and task explorer)
 * from top to bottom, with three splitters between them and one more splitter placed beside the
 * side panel in its parent. Any change in a panel's visibility reruns the layout: heights are
 * shared out among the visible panels, the splitters between them are shown or hidden, and the
 * side panel hides itself once no panel is left visible. Callers show or hide panels through
 * SetExplorerVisibility, which first reveals the side panel when needed. A change of the side
 * panel's height also reruns the layout.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.PKM.Mobilizer.UserInterface.Explorers;

namespace RallaLia.PKM.Mobilizer.UserInterface
{
	internal class MobilizerSidePanel : UserControl
	{
		#region Properties ---------------------------------------------------------------
		/// <summary>
		/// Each accessor asserts that its field, created in InitializeComponent, is set before
		/// handing it out; the three properties below do the same.
		/// </summary>
		public PartsExplorer PartsExplorer
		{
			get 
			{
				Invariant.ObjectNotNull(m_PartsExplorer, "parts explorer in side panel");
				return m_PartsExplorer; 
			}
		}

		public PropertiesExplorer PropertiesExplorer
		{
			get 
			{
				Invariant.ObjectNotNull(m_PropertiesExplorer, "properties explorer in side panel");
				return m_PropertiesExplorer; 
			}
		}

		public TaskExplorer TaskExplorer
		{
			get 
			{
				Invariant.ObjectNotNull(m_TaskExplorer, "task explorer in side panel");
				return m_TaskExplorer; 
			}
		}
		
		public AnimationPlayer AnimationPlayer
		{
			get
			{
				Invariant.ObjectNotNull(m_AnimationPlayer, "m_AnimationPlayer");
				return m_AnimationPlayer;
			}
		}
		#endregion ----------------------------------------------------------------------
		
		#region Constructors -------------------------------------------------------------
		/// <summary>
		/// The four splitters are created before InitializeComponent because that method configures
		/// and adds the three inner ones but does not create them; the associated splitter is never
		/// added here and goes into the parent in OnParentChanged.
		/// </summary>
		public MobilizerSidePanel()
		{
			m_TopSplitter = new VisibleSplitter(VisibleSplitter.SplitterDirection.Vertical);
			m_MiddleSplitter = new VisibleSplitter(VisibleSplitter.SplitterDirection.Vertical);
			m_BottomSplitter = new VisibleSplitter(VisibleSplitter.SplitterDirection.Vertical);
			m_AssociatedSplitter = new VisibleSplitter(VisibleSplitter.SplitterDirection.Horizontal);

			// Required for Windows Form Designer support
			InitializeComponent();

			// Inner splitters separate stacked panels and so are sized by height, while the
			// associated splitter sits beside the panel and is sized by width.
			m_TopSplitter.Height = m_MiddleSplitter.Height = m_BottomSplitter.Height = m_AssociatedSplitter.Width = DefaultSplitterSize;

			// Subscribed only after InitializeComponent has created the panels; a visibility
			// change of any of the four reruns the layout.
			m_PartsExplorer.VisibleChanged += new EventHandler(OnExplorersVisibilityChanged);
			m_PropertiesExplorer.VisibleChanged += new EventHandler(OnExplorersVisibilityChanged);
			m_TaskExplorer.VisibleChanged += new EventHandler(OnExplorersVisibilityChanged);
			m_AnimationPlayer.VisibleChanged += new EventHandler(OnExplorersVisibilityChanged);
		}
		#endregion ----------------------------------------------------------------------

		#region Methods ------------------------------------------------------------------
		/// <summary>
		/// Any control other than the four panels fails the precondition. Changing the panel's
		/// Visible raises its VisibleChanged, which relayouts the stack and hides the whole side
		/// panel when the last panel goes.
		/// </summary>
		public void SetExplorerVisibility(Control explorer, bool isVisible)
		{
			Precondition.ArgumentNotNull(explorer, "explorer to change visibility");
			Precondition.Check(
				explorer.Equals(m_PartsExplorer) ||
				explorer.Equals(m_PropertiesExplorer) ||
				explorer.Equals(m_TaskExplorer) ||
				explorer.Equals(m_AnimationPlayer),
				"Specified explorer does not match any explorers in the side panel.");
			// A child reads as not visible while its parent is hidden, so the side panel is shown
			// first; otherwise the explorer would still read as hidden and the layout would leave
			// it out.
			if( !Visible )
			{
				if(isVisible)
				{
					Visible = true;
				}
			}
			explorer.Visible = isVisible;
		}
		#endregion ----------------------------------------------------------------------

		#region Overrides ----------------------------------------------------------------
		/// <summary>
		/// Disposes the designer container; the base call handles this control and its children.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Once the panel has a parent, the associated splitter takes the panel's Dock side and is
		/// inserted just ahead of the panel in the parent's collection. Docking runs from the end
		/// of the collection backwards, so the splitter is docked right after the panel, against
		/// its edge.
		/// </summary>
		protected override void OnParentChanged(EventArgs argument)
		{
			base.OnParentChanged (argument);

			Invariant.ObjectNotNull(m_AssociatedSplitter, "associated splitter");

			if( Parent != null )
			{
				m_AssociatedSplitter.Dock = Dock;

				int index = Parent.Controls.IndexOf(this);
				for( int nIndex = index; nIndex < Parent.Controls.Count; ++nIndex )
				{
					Parent.Controls.SetChildIndex(Parent.Controls[nIndex], nIndex + 1);
				}
				Parent.Controls.Add(m_AssociatedSplitter);
				Parent.Controls.SetChildIndex(m_AssociatedSplitter, index);
			}
		}

		/// <summary>
		/// The associated splitter follows the panel's own visibility, so hiding the side panel
		/// also takes its resize bar out of the parent's layout.
		/// </summary>
		protected override void SetVisibleCore(bool value)
		{
			Invariant.ObjectNotNull(m_AssociatedSplitter, "associated splitter");
			
			if( !value )
			{
				m_AssociatedSplitter.Visible = true;
			}
			m_AssociatedSplitter.Visible = value;
			base.SetVisibleCore (value);
		}

		/// <summary>
		/// Only a height change reruns the layout, because panel heights are derived from the side
		/// panel's height; width is handled by docking alone. The old height is read before the
		/// base call updates it.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			int oldHeight = Height;
			base.SetBoundsCore (x, y, width, height, specified);
			
			if( oldHeight != height )
			{
				UpdatePanelsPosition();
			}
		}
		#endregion ----------------------------------------------------------------------
		
		#region Events -------------------------------------------------------------------
		/// <summary>
		/// Layout is suspended so that the many Height and Dock changes are applied in one pass.
		/// Positions are updated first, then the side panel may hide itself if no panel is left.
		/// </summary>
		private void OnExplorersVisibilityChanged(Object sender, EventArgs unused)
		{
			SuspendLayout();
			UpdatePanelsPosition();
			UpdatePanelVisibility();
			ResumeLayout();
		}
		#endregion ----------------------------------------------------------------------

		#region Private helper methods ---------------------------------------------------
		/// <summary>
		/// This only ever hides the side panel; showing it again is left to SetExplorerVisibility.
		/// </summary>
		private void UpdatePanelVisibility()
		{
			Invariant.ObjectNotNull(m_PartsExplorer, "parts explorer in UpdatePanelVisibility");
			Invariant.ObjectNotNull(m_PropertiesExplorer, "properties explorer in UpdatePanelVisibility");
			Invariant.ObjectNotNull(m_TaskExplorer, "task explorer in UpdatePanelVisibility");

			if( Visible && 
				!m_PartsExplorer.Visible &&
				!m_PropertiesExplorer.Visible &&
				!m_TaskExplorer.Visible &&
				!m_AnimationPlayer.Visible)
			{
				Visible = false;
			}
		}

		/// <summary>
		/// A splitter sits below its panel and shows only if that panel and at least one panel
		/// further down are visible, so exactly one splitter separates each pair of neighbouring
		/// visible panels. For example, with only parts and task visible, only the top splitter
		/// shows.
		/// </summary>
		private void UpdateSplittersVisibility()
		{
			Invariant.ObjectNotNull(m_TopSplitter, "top splitter in UpdateSplittersVisibility");
			Invariant.ObjectNotNull(m_BottomSplitter, "bottom splitter in UpdateSplittersVisibility");
			Invariant.ObjectNotNull(m_MiddleSplitter, "middle splitter in UpdateSplittersVisibility");
			Invariant.ObjectNotNull(m_PartsExplorer, "parts explorer in UpdateSplittersVisibility");
			Invariant.ObjectNotNull(m_AnimationPlayer, "animation player in UpdateSplittersVisibility");
			Invariant.ObjectNotNull(m_PropertiesExplorer, "properties explorer in UpdateSplittersVisibility");
			Invariant.ObjectNotNull(m_TaskExplorer, "task explorer in UpdateSplittersVisibility");

			m_TopSplitter.Visible = m_PartsExplorer.Visible && 
				(m_PropertiesExplorer.Visible || m_AnimationPlayer.Visible || m_TaskExplorer.Visible);
			m_MiddleSplitter.Visible = m_PropertiesExplorer.Visible &&
				(m_AnimationPlayer.Visible || m_TaskExplorer.Visible);
			m_BottomSplitter.Visible = m_AnimationPlayer.Visible && m_TaskExplorer.Visible;
		}

		/// <summary>
		/// Lists the visible panels in stacking order: parts, properties, animation player, task.
		/// The caller uses only the count and membership.
		/// </summary>
		private List<Control> GetVisiblePanels()
		{
			Invariant.ObjectNotNull(m_PartsExplorer, "parts explorer in GetVisibleControls");
			Invariant.ObjectNotNull(m_AnimationPlayer, "animation player in GetVisibleControls");
			Invariant.ObjectNotNull(m_PropertiesExplorer, "properties explorer in GetVisibleControls");
			Invariant.ObjectNotNull(m_TaskExplorer, "task explorer in GetVisibleControls");

			List<Control> visiblePanels = new List<Control>();
			bool isEmpty = false;
			if( m_PartsExplorer.Visible )
			{
				visiblePanels.Add(m_PartsExplorer);
				isEmpty = true;
			}
			if( m_PropertiesExplorer.Visible )
			{
				visiblePanels.Add(m_PropertiesExplorer);
				isEmpty = true;
			}
			if( m_AnimationPlayer.Visible )
			{
				visiblePanels.Add(m_AnimationPlayer);
				isEmpty = true;
			}
			if( m_TaskExplorer.Visible )
			{
				visiblePanels.Add(m_TaskExplorer);
				isEmpty = true;
			}
			if( !isEmpty )
			{
				visiblePanels.Clear();
			}
			return visiblePanels;
		}

		/// <summary>
		/// The parts explorer gets the leftover height, while each other visible panel gets an
		/// equal share capped at DefaultPanelHeight.
		/// </summary>
		private void UpdatePanelsPosition()
		{
			Invariant.ObjectNotNull(m_PartsExplorer, "parts explorer in UpdatePanelsPosition");
			Invariant.ObjectNotNull(m_PropertiesExplorer, "properties explorer in UpdatePanelsPosition");
			Invariant.ObjectNotNull(m_TaskExplorer, "task explorer in UpdatePanelsPosition");
			Invariant.ObjectNotNull(m_TopSplitter, "top splitter in UpdatePanelsPosition");
			Invariant.ObjectNotNull(m_BottomSplitter, "bottom splitter in UpdatePanelsPosition");
			
			// 3 splitters is hardcoded here and it takes all available top space
			m_TopSplitter.Visible = m_MiddleSplitter.Visible = m_BottomSplitter.Visible = true;
			// gather visible panels and rearrange them respecting sizes defined for each one
			List<Control> visiblePanels = GetVisiblePanels();
			if( visiblePanels.Count > 0 )
			{
				// With at least one visible panel this is the count minus one; with a single panel
				// the share is the whole height.
				int splitterCount = System.Math.Max(0, visiblePanels.Count - 1);
				// For example, Height 571 with parts, properties and task visible gives 571 / 3 -
				// 2 * 6 = 178, under the 200 cap, and parts then gets 571 - 2 * 178 - 2 * 6 = 203.
				// With Height 1000 and two panels the share of 494 is capped to 200, and parts
				// gets 794.
				int defaultHeight = ( Height / visiblePanels.Count ) - splitterCount * DefaultSplitterSize;
				if( defaultHeight > DefaultPanelHeight )
				{
					defaultHeight = DefaultPanelHeight;
				}
	
				Control lastPanel = null;
				if( visiblePanels.Contains(m_PartsExplorer) )
				{
					m_PartsExplorer.Height = Height - ( visiblePanels.Count - 1 ) * defaultHeight -
						splitterCount * DefaultSplitterSize;
					m_PartsExplorer.Dock = DockStyle.Top;
					lastPanel = m_PartsExplorer;
				}
				if( visiblePanels.Contains(m_PropertiesExplorer) )
				{
					m_PropertiesExplorer.Height = defaultHeight;
					m_PropertiesExplorer.Dock = DockStyle.Top;
					lastPanel = m_PropertiesExplorer;
				}
				if( visiblePanels.Contains(m_AnimationPlayer) )
				{
					m_AnimationPlayer.Height = defaultHeight;
					m_AnimationPlayer.Dock = DockStyle.Top;
					lastPanel = m_AnimationPlayer;
				}
                if (visiblePanels.Contains(m_TaskExplorer))
                {
                    m_TaskExplorer.Height = defaultHeight;
                    m_TaskExplorer.Dock = DockStyle.Top;
                    lastPanel = m_TaskExplorer;
                }
                // lastPanel cannot be null here because the list is non-empty. Every other visible
                // panel was reset to Top above, so only this one fills the space that remains,
                // absorbing rounding and any excess.
                lastPanel.Dock = DockStyle.Fill;
			}
			
			// Replaces the blanket showing of all splitters above with each splitter's final
			// state.
			UpdateSplittersVisibility();
		}
		#endregion ----------------------------------------------------------------------
		
		#region Controls initialization --------------------------------------------------
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private Container components = null;
		
		private PartsExplorer m_PartsExplorer;
		private PropertiesExplorer m_PropertiesExplorer;
		private TaskExplorer m_TaskExplorer;
		private VisibleSplitter m_TopSplitter, m_MiddleSplitter, m_BottomSplitter;
		/// <summary>
		/// Not a child of this panel: it lives in the parent next to the panel and follows the
		/// panel's visibility.
		/// </summary>
		private VisibleSplitter m_AssociatedSplitter;
		private AnimationPlayer m_AnimationPlayer;
		/// <summary>
		/// Height cap for each visible panel other than the parts explorer during relayout.
		/// </summary>
		private static readonly int DefaultPanelHeight = 200;
		/// <summary>
		/// Thickness of every splitter, subtracted once per gap between visible panels when heights
		/// are shared out.
		/// </summary>
		private static readonly int DefaultSplitterSize = 6;
		
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_PartsExplorer = new RallaLia.PKM.Mobilizer.UserInterface.Explorers.PartsExplorer();
			this.m_PropertiesExplorer = new RallaLia.PKM.Mobilizer.UserInterface.Explorers.PropertiesExplorer();
			this.m_TaskExplorer = new RallaLia.PKM.Mobilizer.UserInterface.Explorers.TaskExplorer();
			this.m_AnimationPlayer = new RallaLia.PKM.Mobilizer.UserInterface.Explorers.AnimationPlayer();
			this.SuspendLayout();
			// 
			// m_PartsExplorer
			// 
            this.m_PartsExplorer.AllowMultipleSelection = true;
            this.m_PartsExplorer.AllowWorkspaceSelection = true;
			this.m_PartsExplorer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.m_PartsExplorer.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_PartsExplorer.Name = "m_PartsExplorer";
			this.m_PartsExplorer.Size = new System.Drawing.Size(230, 118);
            this.m_PartsExplorer.MinimumSize = new Size(186, 100);
			this.m_PartsExplorer.TabIndex = 0;
			// 
			// m_TopSplitter
			// 
			this.m_TopSplitter.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_TopSplitter.Name = "m_TopSplitter";
			this.m_TopSplitter.Size = new System.Drawing.Size(230, 6);
			this.m_TopSplitter.TabIndex = 1;
			this.m_TopSplitter.TabStop = false;
			// 
			// m_PropertiesExplorer
			// 
			this.m_PropertiesExplorer.AutoSize = true;
			this.m_PropertiesExplorer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.m_PropertiesExplorer.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_PropertiesExplorer.Name = "m_PropertiesExplorer";
            this.m_PropertiesExplorer.MinimumSize = new Size(186, 100);
			this.m_PropertiesExplorer.Size = new System.Drawing.Size(230, 112);
			this.m_PropertiesExplorer.TabIndex = 2;
			// 
			// m_MiddleSplitter
			// 
			this.m_MiddleSplitter.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_MiddleSplitter.Name = "m_MiddleSplitter";
			this.m_MiddleSplitter.Size = new System.Drawing.Size(230, 6);
			this.m_MiddleSplitter.TabIndex = 3;
			this.m_MiddleSplitter.TabStop = false;
			// 
			// m_AnimationPlayer
			// 
			this.m_AnimationPlayer.AutoSize = false;
			this.m_AnimationPlayer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.m_AnimationPlayer.BackColor = System.Drawing.SystemColors.Control;
			this.m_AnimationPlayer.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_AnimationPlayer.Enabled = false;
            this.m_AnimationPlayer.MinimumSize = new Size(186, 100);
			this.m_AnimationPlayer.Name = "m_AnimationPlayer";
            this.m_AnimationPlayer.Size = new System.Drawing.Size(230, 161);
			this.m_AnimationPlayer.TabIndex = 4;
			// 
			// m_BottomSplitter
			// 
			this.m_BottomSplitter.Dock = System.Windows.Forms.DockStyle.Top;
			this.m_BottomSplitter.Name = "m_BottomSplitter";
			this.m_BottomSplitter.Size = new System.Drawing.Size(230, 6);
			this.m_BottomSplitter.TabIndex = 5;
			this.m_BottomSplitter.TabStop = false;
			// 
			// m_TaskExplorer
			// 
			this.m_TaskExplorer.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_TaskExplorer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_TaskExplorer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_TaskExplorer.Name = "m_TaskExplorer";
			this.m_TaskExplorer.Size = new System.Drawing.Size(230, 162);
            this.m_TaskExplorer.MinimumSize = new Size(186, 100);
			this.m_TaskExplorer.TabIndex = 6;
			// 
			// MobilizerSidePanel
			// 
			this.Controls.Add(this.m_TaskExplorer);
			this.Controls.Add(this.m_BottomSplitter);
			this.Controls.Add(this.m_AnimationPlayer);
			this.Controls.Add(this.m_MiddleSplitter);
			this.Controls.Add(this.m_PropertiesExplorer);
			this.Controls.Add(this.m_TopSplitter);
			this.Controls.Add(this.m_PartsExplorer);
			this.Name = "MobilizerSidePanel";
			this.Size = new System.Drawing.Size(230, 571);
			this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion
		#endregion ----------------------------------------------------------------------
	}
}
