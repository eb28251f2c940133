#region Using

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using System.Xml.Schema;
using RallaLia.PKM.N3DServices;
using System.Threading;
using RallaLia.PKM;
using System.Drawing;
using System.ComponentModel;
using RallaLia.PKM.Extensibility;
using RallaLia.PKM.Framework;
using RallaLia.PKM.HierarchyTaskLinking;using RallaLia.PKM.Mobilizer.Properties;
using RallaLia.PKM.AssemblyManagement;

#endregion

namespace RallaLia.PKM.Mobilizer
{
    public partial class Mobilizer : UserControl, IMobilizer
    {
        #region Intitialize COMPONENT
        /// <summary>
        /// Every toolbar item starts hidden. The toolbar panel is added after the content panel so
        /// its Top dock is laid out before Fill.
        /// </summary>
        private void InitializeComponent()
        {
            m_AnimationSelector = new System.Windows.Forms.ToolStripComboBox();
            m_WorkspaceContainer = new System.Windows.Forms.Panel();
            m_AnimationSliderSplitContainer = new System.Windows.Forms.SplitContainer();
            m_Toolbar = new ToolStrip();
            m_MoveWorldButton = new System.Windows.Forms.ToolStripButton();
            m_RotateWorldButton = new System.Windows.Forms.ToolStripButton();
            m_MovePartsButton = new System.Windows.Forms.ToolStripButton();
            m_RotatePartsButton = new System.Windows.Forms.ToolStripButton();
            m_ZoomInButton = new System.Windows.Forms.ToolStripButton();
            m_ZoomOutButton = new System.Windows.Forms.ToolStripButton();
            m_SelectAllButton = new System.Windows.Forms.ToolStripButton();
            m_InvertSelectionButton = new System.Windows.Forms.ToolStripButton();
            m_SelectAttachedAndConstrainedPartsButton = new System.Windows.Forms.ToolStripButton();
            m_AttachButton = new System.Windows.Forms.ToolStripButton();
            m_AttachAllButton = new System.Windows.Forms.ToolStripButton();
            m_PartsExplosionToolStripDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            m_ContextViewButton = new System.Windows.Forms.ToolStripButton();
            m_ExclusiveViewButtonLeftSeparator = new System.Windows.Forms.ToolStripSeparator();
            m_NormalViewButton = new System.Windows.Forms.ToolStripButton();
            m_LineDrawingViewButton = new System.Windows.Forms.ToolStripButton();
            m_XRayViewButton = new System.Windows.Forms.ToolStripButton();
            m_ExclusiveViewButtonRightSeparator = new System.Windows.Forms.ToolStripSeparator();
            m_PlayButton = new System.Windows.Forms.ToolStripButton();
            m_PauseButton = new System.Windows.Forms.ToolStripButton();
            m_StopButton = new System.Windows.Forms.ToolStripButton();
            m_AnimationProgressTextBox = new System.Windows.Forms.ToolStripTextBox();
            m_CenterPartsButton = new System.Windows.Forms.ToolStripButton();
            m_RotationToolButton = new System.Windows.Forms.ToolStripButton();
            m_CrossSectionButton = new System.Windows.Forms.ToolStripButton();
            m_ResetButton = new System.Windows.Forms.ToolStripButton();
            m_ReloadButton = new System.Windows.Forms.ToolStripButton();
            m_ToggleScreentipsButton = new System.Windows.Forms.ToolStripButton();
            m_SetBackgroundColourButton = new System.Windows.Forms.ToolStripButton();
            m_HelpButton = new System.Windows.Forms.ToolStripButton();
            m_AboutButton = new System.Windows.Forms.ToolStripButton();
            m_ToolbarPanel = new System.Windows.Forms.Panel();
            m_ContentPanel = new System.Windows.Forms.Panel();

            this.m_WorkspaceContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_AnimationSliderSplitContainer)).BeginInit();
            this.m_AnimationSliderSplitContainer.SuspendLayout();
            this.m_Toolbar.SuspendLayout();
            this.m_ToolbarPanel.SuspendLayout();
            this.m_ContentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_AnimationSelector
            // 
            this.m_AnimationSelector.AutoToolTip = true;
            this.m_AnimationSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_AnimationSelector.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.m_AnimationSelector.MaxDropDownItems = 100;
            this.m_AnimationSelector.Name = "m_AnimationSelector";
            this.m_AnimationSelector.Size = new System.Drawing.Size(130, 25);
            this.m_AnimationSelector.Tag = "Animation Selector";
            this.m_AnimationSelector.ToolTipText = "Animation Selector";
            this.m_AnimationSelector.Visible = false;
            // 
            // m_WorkspaceContainer
            // 
            this.m_WorkspaceContainer.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.m_WorkspaceContainer.Controls.Add(this.m_AnimationSliderSplitContainer);
            this.m_WorkspaceContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_WorkspaceContainer.Location = new System.Drawing.Point(0, 0);
            this.m_WorkspaceContainer.Name = "m_WorkspaceContainer";
            this.m_WorkspaceContainer.Size = new System.Drawing.Size(800, 575);
            this.m_WorkspaceContainer.TabIndex = 0;
            // 
            // m_AnimationSliderSplitContainer
            // 
            this.m_AnimationSliderSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_AnimationSliderSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.m_AnimationSliderSplitContainer.IsSplitterFixed = true;
            this.m_AnimationSliderSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.m_AnimationSliderSplitContainer.Name = "m_AnimationSliderSplitContainer";
            this.m_AnimationSliderSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_AnimationSliderSplitContainer.Panel1MinSize = 0;
            this.m_AnimationSliderSplitContainer.Panel2.Enabled = false;
            this.m_AnimationSliderSplitContainer.Panel2Collapsed = true;
            this.m_AnimationSliderSplitContainer.Size = new System.Drawing.Size(800, 575);
            this.m_AnimationSliderSplitContainer.SplitterDistance = 550;
            this.m_AnimationSliderSplitContainer.SplitterWidth = 1;
            this.m_AnimationSliderSplitContainer.TabIndex = 0;
            // 
            // m_Toolbar
            // 
            this.m_Toolbar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Toolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_Toolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_MoveWorldButton,
            this.m_RotateWorldButton,
            this.m_MovePartsButton,
            this.m_RotatePartsButton,
            this.m_ZoomInButton,
            this.m_ZoomOutButton,
            this.m_SelectAllButton,
            this.m_InvertSelectionButton,
            this.m_SelectAttachedAndConstrainedPartsButton,
            this.m_AttachButton,
            this.m_AttachAllButton,
            this.m_PartsExplosionToolStripDropDownButton,
            this.m_ContextViewButton,
            this.m_ExclusiveViewButtonLeftSeparator,
            this.m_NormalViewButton,
            this.m_LineDrawingViewButton,
            this.m_XRayViewButton,
            this.m_ExclusiveViewButtonRightSeparator,
            this.m_AnimationSelector,
            this.m_PlayButton,
            this.m_PauseButton,
            this.m_StopButton,
            this.m_AnimationProgressTextBox,
            this.m_CenterPartsButton,
            this.m_RotationToolButton,
            this.m_CrossSectionButton,
            this.m_ResetButton,
            this.m_ReloadButton,
            this.m_ToggleScreentipsButton,
            this.m_SetBackgroundColourButton,
            this.m_HelpButton,
            this.m_AboutButton});
            this.m_Toolbar.Location = new System.Drawing.Point(0, 0);
            this.m_Toolbar.Name = "m_Toolbar";
            this.m_Toolbar.Size = new System.Drawing.Size(800, 25);
            this.m_Toolbar.TabIndex = 1;
            // 
            // m_MoveWorldButton
            // 
            this.m_MoveWorldButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_MoveWorldButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Mouse_Move_All;
            this.m_MoveWorldButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_MoveWorldButton.Name = "m_MoveWorldButton";
            this.m_MoveWorldButton.Size = new System.Drawing.Size(23, 22);
            this.m_MoveWorldButton.Tag = "Move World";
            this.m_MoveWorldButton.Text = "Move World";
            this.m_MoveWorldButton.ToolTipText = "Move All  (Ctrl+1)";
            this.m_MoveWorldButton.Visible = false;
            // 
            // m_RotateWorldButton
            // 
            this.m_RotateWorldButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_RotateWorldButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Mouse_Rotate_All;
            this.m_RotateWorldButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_RotateWorldButton.Name = "m_RotateWorldButton";
            this.m_RotateWorldButton.Size = new System.Drawing.Size(23, 22);
            this.m_RotateWorldButton.Tag = "Rotate World";
            this.m_RotateWorldButton.Text = "Rotate World";
            this.m_RotateWorldButton.ToolTipText = "Rotate All (Ctrl+2)";
            this.m_RotateWorldButton.Visible = false;
            // 
            // m_MovePartsButton
            // 
            this.m_MovePartsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_MovePartsButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Mouse_Move_Part;
            this.m_MovePartsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_MovePartsButton.Name = "m_MovePartsButton";
            this.m_MovePartsButton.Size = new System.Drawing.Size(23, 22);
            this.m_MovePartsButton.Tag = "Move Parts";
            this.m_MovePartsButton.Text = "Move Parts";
            this.m_MovePartsButton.ToolTipText = "Move Part (Ctrl+3)";
            this.m_MovePartsButton.Visible = false;
            // 
            // m_RotatePartsButton
            // 
            this.m_RotatePartsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_RotatePartsButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Mouse_Rotate_Part;
            this.m_RotatePartsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_RotatePartsButton.Name = "m_RotatePartsButton";
            this.m_RotatePartsButton.Size = new System.Drawing.Size(23, 22);
            this.m_RotatePartsButton.Tag = "Rotate Parts";
            this.m_RotatePartsButton.Text = "Rotate Parts";
            this.m_RotatePartsButton.ToolTipText = "Rotate Part (Ctrl+4)";
            this.m_RotatePartsButton.Visible = false;
            // 
            // m_ZoomInButton
            // 
            this.m_ZoomInButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ZoomInButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Zoom_In;
            this.m_ZoomInButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_ZoomInButton.Name = "m_ZoomInButton";
            this.m_ZoomInButton.Size = new System.Drawing.Size(23, 22);
            this.m_ZoomInButton.Tag = "Zoom In";
            this.m_ZoomInButton.Text = "Zoom In";
            this.m_ZoomInButton.ToolTipText = "Zoom In (Ctrl+I)";
            this.m_ZoomInButton.Visible = false;
            // 
            // m_ZoomOutButton
            // 
            this.m_ZoomOutButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ZoomOutButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Zoom_Out;
            this.m_ZoomOutButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_ZoomOutButton.Name = "m_ZoomOutButton";
            this.m_ZoomOutButton.Size = new System.Drawing.Size(23, 22);
            this.m_ZoomOutButton.Tag = "Zoom Out";
            this.m_ZoomOutButton.Text = "Zoom Out";
            this.m_ZoomOutButton.ToolTipText = "Zoom Out (Ctrl+Shift+I)";
            this.m_ZoomOutButton.Visible = false;
            // 
            // m_SelectAllButton
            // 
            this.m_SelectAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_SelectAllButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.select_all;
            this.m_SelectAllButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_SelectAllButton.Name = "m_SelectAllButton";
            this.m_SelectAllButton.Size = new System.Drawing.Size(23, 22);
            this.m_SelectAllButton.Tag = "Select All";
            this.m_SelectAllButton.Text = "Select All";
            this.m_SelectAllButton.ToolTipText = "Select All (Ctrl+A)";
            this.m_SelectAllButton.Visible = false;

            // 
            // m_InvertSelectionButton
            // 
            this.m_InvertSelectionButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_InvertSelectionButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.invert_selection;
            this.m_InvertSelectionButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_InvertSelectionButton.Name = "m_InvertSelectionButton";
            this.m_InvertSelectionButton.Size = new System.Drawing.Size(23, 22);
            this.m_InvertSelectionButton.Tag = "Invert Selection";
            this.m_InvertSelectionButton.Text = "Invert Selection";
            this.m_InvertSelectionButton.ToolTipText = "Invert Selection (Ctrl+Shift+A)";
            this.m_InvertSelectionButton.Visible = false;

            // 
            // m_SelectAttachedAndConstrainedPartsButton
            // 
            this.m_SelectAttachedAndConstrainedPartsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_SelectAttachedAndConstrainedPartsButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.attached_parts;
            this.m_SelectAttachedAndConstrainedPartsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_SelectAttachedAndConstrainedPartsButton.Name = "m_SelectAttachedAndConstrainedPartsButton";
            this.m_SelectAttachedAndConstrainedPartsButton.Size = new System.Drawing.Size(23, 22);
            this.m_SelectAttachedAndConstrainedPartsButton.Tag = "Select Attached and Constrained Parts";
            this.m_SelectAttachedAndConstrainedPartsButton.Text = "Select Attached and Constrained Parts";
            this.m_SelectAttachedAndConstrainedPartsButton.ToolTipText = "Select Attached and Constrained Parts";
            this.m_SelectAttachedAndConstrainedPartsButton.Visible = false;
            // 
            // m_AttachButton
            // 
            this.m_AttachButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_AttachButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Attach;
            this.m_AttachButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_AttachButton.Name = "m_AttachButton";
            this.m_AttachButton.Size = new System.Drawing.Size(23, 22);
            this.m_AttachButton.Tag = "Attach";
            this.m_AttachButton.Text = "Attach";
            this.m_AttachButton.ToolTipText = "Attach (Ctrl+T)";
            this.m_AttachButton.Visible = false;
            
            // 
            // m_AttachAllButton
            // 
            this.m_AttachAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_AttachAllButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.attach_all;
            this.m_AttachAllButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_AttachAllButton.Name = "m_AttachAllButton";
            this.m_AttachAllButton.Size = new System.Drawing.Size(23, 22);
            this.m_AttachAllButton.Tag = "Attach All";
            this.m_AttachAllButton.Text = "Attach All";
            this.m_AttachAllButton.ToolTipText = "Attach All (Ctrl+Shift+T)";
            this.m_AttachAllButton.Visible = false;
            // 
            // m_PartsExplosionToolStripDropDownButton
            // 
            this.m_PartsExplosionToolStripDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_PartsExplosionToolStripDropDownButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.parts_explosion;
            this.m_PartsExplosionToolStripDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_PartsExplosionToolStripDropDownButton.Name = "m_PartsExplosionToolStripDropDownButton";
            this.m_PartsExplosionToolStripDropDownButton.Size = new System.Drawing.Size(29, 22);
            this.m_PartsExplosionToolStripDropDownButton.Tag = "Explode Parts";
            this.m_PartsExplosionToolStripDropDownButton.Text = "Explode Parts";
            this.m_PartsExplosionToolStripDropDownButton.ToolTipText = "Explode Parts";
            this.m_PartsExplosionToolStripDropDownButton.Visible = false;
            this.m_PartsExplosionToolStripDropDownButton.MouseEnter += new EventHandler(OnPartsExplosionToolStripDropDownButtonMouseEnter);
            // 
            // m_ContextViewButton
            // 
            this.m_ContextViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ContextViewButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.context_view;
            this.m_ContextViewButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_ContextViewButton.Name = "m_ContextViewButton";
            this.m_ContextViewButton.Size = new System.Drawing.Size(23, 22);
            this.m_ContextViewButton.Tag = "Context View";
            this.m_ContextViewButton.Text = "Context View";
            this.m_ContextViewButton.ToolTipText = "Context View (Ctrl+Shift+C)";
            this.m_ContextViewButton.Visible = false;
            // 
            // m_ExclusiveViewButtonLeftSeparator
            // 
            this.m_ExclusiveViewButtonLeftSeparator.Name = "m_ExclusiveViewButtonLeftSeparator";
            this.m_ExclusiveViewButtonLeftSeparator.Size = new System.Drawing.Size(6, 25);
            this.m_ExclusiveViewButtonLeftSeparator.Visible = false;
            // 
            // m_NormalViewButton
            // 
            this.m_NormalViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_NormalViewButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.NormalView;
            this.m_NormalViewButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_NormalViewButton.Name = "m_NormalViewButton";
            this.m_NormalViewButton.Size = new System.Drawing.Size(23, 22);
            this.m_NormalViewButton.Tag = "Normal View";
            this.m_NormalViewButton.Text = "Normal View";
            this.m_NormalViewButton.ToolTipText = "Normal View (Ctrl+Shift+N)";
            this.m_NormalViewButton.Visible = false;
            // 
            // m_LineDrawingViewButton
            // 
            this.m_LineDrawingViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_LineDrawingViewButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.line_drawing;
            this.m_LineDrawingViewButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_LineDrawingViewButton.Name = "m_LineDrawingViewButton";
            this.m_LineDrawingViewButton.Size = new System.Drawing.Size(23, 22);
            this.m_LineDrawingViewButton.Tag = "Line Drawing View";
            this.m_LineDrawingViewButton.Text = "Line Drawing View";
            this.m_LineDrawingViewButton.ToolTipText = "Line Drawing View (Ctrl+Shift+D)";
            this.m_LineDrawingViewButton.Visible = false;
            // 
            // m_XRayViewButton
            // 
            this.m_XRayViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_XRayViewButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.xray_view;
            this.m_XRayViewButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_XRayViewButton.Name = "m_XRayViewButton";
            this.m_XRayViewButton.Size = new System.Drawing.Size(23, 22);
            this.m_XRayViewButton.Tag = "X-ray View";
            this.m_XRayViewButton.Text = "X-ray View";
            this.m_XRayViewButton.ToolTipText = "X-ray View (Ctrl+Shift+X)";
            this.m_XRayViewButton.Visible = false;
            // 
            // m_ExclusiveViewButtonRightSeparator
            // 
            this.m_ExclusiveViewButtonRightSeparator.Name = "m_ExclusiveViewButtonRightSeparator";
            this.m_ExclusiveViewButtonRightSeparator.Size = new System.Drawing.Size(6, 25);
            this.m_ExclusiveViewButtonRightSeparator.Visible = false;
            // 
            // m_PlayButton
            // 
            this.m_PlayButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_PlayButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Play;
            this.m_PlayButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_PlayButton.Name = "m_PlayButton";
            this.m_PlayButton.Size = new System.Drawing.Size(23, 22);
            this.m_PlayButton.Tag = "Play";
            this.m_PlayButton.Text = "Play";
            this.m_PlayButton.ToolTipText = "Play (Ctrl+P)";
            this.m_PlayButton.Visible = false;
            // 
            // m_PauseButton
            // 
            this.m_PauseButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_PauseButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Pause;
            this.m_PauseButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_PauseButton.Name = "m_PauseButton";
            this.m_PauseButton.Size = new System.Drawing.Size(23, 22);
            this.m_PauseButton.Tag = "Pause";
            this.m_PauseButton.Text = "Pause";
            this.m_PauseButton.ToolTipText = "Pause (Ctrl+P)";
            this.m_PauseButton.Visible = false;
            // 
            // m_StopButton
            // 
            this.m_StopButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_StopButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Stop;
            this.m_StopButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_StopButton.Name = "m_StopButton";
            this.m_StopButton.Size = new System.Drawing.Size(23, 22);
            this.m_StopButton.Tag = "Stop";
            this.m_StopButton.Text = "Stop";
            this.m_StopButton.ToolTipText = "Stop (Ctrl+Shift+S)";
            this.m_StopButton.Visible = false;
            // 
            // m_AnimationProgressTextBox
            // 
            this.m_AnimationProgressTextBox.AutoToolTip = true;
            this.m_AnimationProgressTextBox.BackColor = System.Drawing.Color.White;
            this.m_AnimationProgressTextBox.Name = "m_AnimationProgressTextBox";
            this.m_AnimationProgressTextBox.ReadOnly = true;
            this.m_AnimationProgressTextBox.Size = new System.Drawing.Size(92, 25);
            this.m_AnimationProgressTextBox.Tag = "Animation Progress Indicator";
            this.m_AnimationProgressTextBox.Text = "Animation Progress Indicator";
            this.m_AnimationProgressTextBox.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_AnimationProgressTextBox.ToolTipText = "Animation Timer";
            this.m_AnimationProgressTextBox.Visible = false;
            // 
            // m_CenterPartsButton
            // 
            this.m_CenterPartsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_CenterPartsButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Center;
            this.m_CenterPartsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_CenterPartsButton.Name = "m_CenterPartsButton";
            this.m_CenterPartsButton.Size = new System.Drawing.Size(23, 22);
            this.m_CenterPartsButton.Tag = "Center";
            this.m_CenterPartsButton.Text = "Center";
            this.m_CenterPartsButton.ToolTipText = "Center";
            this.m_CenterPartsButton.Visible = false;
            // 
            // m_RotationToolButton
            // 
            this.m_RotationToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_RotationToolButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Rotation_Tool;
            this.m_RotationToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_RotationToolButton.Name = "m_RotationToolButton";
            this.m_RotationToolButton.Size = new System.Drawing.Size(23, 22);
            this.m_RotationToolButton.Tag = "Rotation Tool";
            this.m_RotationToolButton.Text = "Rotation Tool";
            this.m_RotationToolButton.ToolTipText = "Rotation Tool";
            this.m_RotationToolButton.Visible = false;
            // 
            // m_CrossSectionButton
            // 
            this.m_CrossSectionButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_CrossSectionButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.cross_section;
            this.m_CrossSectionButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_CrossSectionButton.Name = "m_CrossSectionButton";
            this.m_CrossSectionButton.Size = new System.Drawing.Size(23, 22);
            this.m_CrossSectionButton.Tag = "Cross-section";
            this.m_CrossSectionButton.Text = "Cross-section";
            this.m_CrossSectionButton.ToolTipText = "Cross-section (F4)";
            this.m_CrossSectionButton.Visible = false;
            // 
            // m_ResetButton
            // 
            this.m_ResetButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ResetButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Reset_To_Startup_Snapshot;
            this.m_ResetButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_ResetButton.Name = "m_ResetButton";
            this.m_ResetButton.Size = new System.Drawing.Size(23, 22);
            this.m_ResetButton.Tag = "Reset";
            this.m_ResetButton.Text = "Reset";
            this.m_ResetButton.ToolTipText = "Reset (F11)";
            this.m_ResetButton.Visible = false;
            // 
            // m_ReloadButton
            // 
            this.m_ReloadButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ReloadButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Reset_To_Startup_Snapshot;
            this.m_ReloadButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_ReloadButton.Name = "m_ReloadButton";
            this.m_ReloadButton.Size = new System.Drawing.Size(23, 20);
            this.m_ReloadButton.Tag = "Reload";
            this.m_ReloadButton.Text = "Reload";
            this.m_ReloadButton.ToolTipText = "Reset (F11)";
            this.m_ReloadButton.Visible = false;
            // 
            // m_ToggleScreentipsButton
            // 
            this.m_ToggleScreentipsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ToggleScreentipsButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.ScreenTips;
            this.m_ToggleScreentipsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_ToggleScreentipsButton.Name = "m_ToggleScreentipsButton";
            this.m_ToggleScreentipsButton.Size = new System.Drawing.Size(23, 20);
            this.m_ToggleScreentipsButton.Tag = "ScreenTips";
            this.m_ToggleScreentipsButton.Text = "ScreenTips";
            this.m_ToggleScreentipsButton.ToolTipText = "Show/Hide ScreenTips (Ctrl+Shift+V)";
            this.m_ToggleScreentipsButton.Visible = false;
            // 
            // m_SetBackgroundColourButton
            // 
            this.m_SetBackgroundColourButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_SetBackgroundColourButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Select_Background_Color;
            this.m_SetBackgroundColourButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_SetBackgroundColourButton.Name = "m_SetBackgroundColourButton";
            this.m_SetBackgroundColourButton.Size = new System.Drawing.Size(23, 20);
            this.m_SetBackgroundColourButton.Tag = "Background Color";
            this.m_SetBackgroundColourButton.Text = "Background Color";
            this.m_SetBackgroundColourButton.ToolTipText = "Set Background Color";
            this.m_SetBackgroundColourButton.Visible = false;
            // 
            // m_HelpButton
            // 
            this.m_HelpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_HelpButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.RALLALIA_Help;
            this.m_HelpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_HelpButton.Name = "m_HelpButton";
            this.m_HelpButton.Size = new System.Drawing.Size(23, 20);
            this.m_HelpButton.Tag = "Help";
            this.m_HelpButton.Text = "Help";
            this.m_HelpButton.ToolTipText = "Help (F1)";
            this.m_HelpButton.Visible = false;
            // 
            // m_AboutButton
            // 
            this.m_AboutButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_AboutButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.About;
            this.m_AboutButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_AboutButton.Name = "m_AboutButton";
            this.m_AboutButton.Size = new System.Drawing.Size(23, 20);
            this.m_AboutButton.Tag = "About";
            this.m_AboutButton.Text = "About";
            this.m_AboutButton.ToolTipText = "About";
            this.m_AboutButton.Visible = false;
            // 
            // m_ToolbarPanel
            // 
            this.m_ToolbarPanel.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.m_ToolbarPanel.Controls.Add(this.m_Toolbar);
            this.m_ToolbarPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ToolbarPanel.Location = new System.Drawing.Point(0, 0);
            this.m_ToolbarPanel.Name = "m_ToolbarPanel";
            this.m_ToolbarPanel.Size = new System.Drawing.Size(800, 25);
            this.m_ToolbarPanel.TabIndex = 1;
            // 
            // m_ContentPanel
            // 
            this.m_ContentPanel.Controls.Add(this.m_WorkspaceContainer);
            this.m_ContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ContentPanel.Location = new System.Drawing.Point(0, 25);
            this.m_ContentPanel.Name = "m_ContentPanel";
            this.m_ContentPanel.Size = new System.Drawing.Size(800, 575);
            this.m_ContentPanel.TabIndex = 2;
            // 
            // Mobilizer
            // 
            this.AccessibleName = "Mobilizer";
            this.Controls.Add(this.m_ContentPanel);
            this.Controls.Add(this.m_ToolbarPanel);
            this.Name = "Mobilizer";
            this.Size = new System.Drawing.Size(800, 600);
            this.m_WorkspaceContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_AnimationSliderSplitContainer)).EndInit();
            this.m_AnimationSliderSplitContainer.ResumeLayout(false);
            this.m_Toolbar.ResumeLayout(false);
            this.m_Toolbar.PerformLayout();
            this.m_ToolbarPanel.ResumeLayout(false);
            this.m_ToolbarPanel.PerformLayout();
            this.m_ContentPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
