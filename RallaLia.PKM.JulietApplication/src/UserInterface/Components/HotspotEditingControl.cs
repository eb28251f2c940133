/*
 * Provides a panel for editing the hotspot selected in one callout box: its tooltip, border
 * colour, border width, border style and link, and it can delete the hotspot. Assigning
 * CalloutBoxes subscribes to that box's HotspotSelected event. HandleHotspotSelected then binds to
 * the chosen hotspot's change events and loads its values through Enable. Edits made in the
 * panel's controls are written straight to the hotspot, and the hotspot's change events flow back
 * through the Set methods to keep the controls current. Disable and Enable toggle the tooltip
 * box's Enabled state so that text the panel loads itself is not written back.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.PKM.Framework.UserInterface.Links;
using RallaLia.PKM.Diagnostics;

#endregion

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    public class HotspotEditingControl : UserControl
    {
        /// <summary>
        /// The components container owns the ToolTip and is disposed together with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit dispose; when disposing is false, they
            // are left alone.
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HotspotEditingControl));
            this.m_EditLinkButton = new System.Windows.Forms.Button();
            this.m_HighlightLabel = new System.Windows.Forms.Label();
            this.m_BorderToolStrip = new System.Windows.Forms.ToolStrip();
            this.m_BorderColorButton = new System.Windows.Forms.ToolStripButton();
            this.m_NoBorderColorButton = new System.Windows.Forms.ToolStripButton();
            this.m_BorderLineWidthButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.OnePixelLineStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
            this.TwoPixelLineStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
            this.ThreePixelLineStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
            this.FourPixelLineStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
            this.SixPixelLineStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
            this.EightPixelLineStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
            this.m_BorderLineStyleButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.SolidDashStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
            this.DotDashStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
            this.DashDashStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
            this.DashDotDashStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
            this.LongDashDashStyleMenuItem = new RallaLia.PKM.UserInterface.Controls.ImageOnlyMenuItem();
            this.m_ToolTipLabel = new System.Windows.Forms.Label();
            this.m_ToolTipTextBox = new System.Windows.Forms.TextBox();
            this.m_DeleteHotspotToolStrip = new System.Windows.Forms.ToolStrip();
            this.m_DeleteHotspotToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_DeleteHotspotButton = new System.Windows.Forms.ToolStripButton();
            this.m_DeleteHotspotToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_BorderLineColorDialog = new System.Windows.Forms.ColorDialog();
            this.m_BorderToolStrip.SuspendLayout();
            this.m_DeleteHotspotToolStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // m_EditLinkButton
            //
            resources.ApplyResources(this.m_EditLinkButton, "m_EditLinkButton");
            this.m_EditLinkButton.Name = "m_EditLinkButton";
            this.m_ToolTip.SetToolTip(this.m_EditLinkButton, resources.GetString("m_EditLinkButton.ToolTip"));
            this.m_EditLinkButton.UseVisualStyleBackColor = true;
            this.m_EditLinkButton.Click += new System.EventHandler(this.HandleEditLinkButtonClick);
            //
            // m_HighlightLabel
            //
            resources.ApplyResources(this.m_HighlightLabel, "m_HighlightLabel");
            this.m_HighlightLabel.Name = "m_HighlightLabel";
            //
            // m_BorderToolStrip
            //
            this.m_BorderToolStrip.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.m_BorderToolStrip, "m_BorderToolStrip");
            this.m_BorderToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_BorderToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                                                                                this.m_BorderColorButton,
                                                                                                this.m_NoBorderColorButton,
                                                                                                this.m_BorderLineWidthButton,
                                                                                                this.m_BorderLineStyleButton});
            this.m_BorderToolStrip.Name = "m_BorderToolStrip";
            this.m_BorderToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            //
            // m_BorderColorButton
            //
            this.m_BorderColorButton.BackColor = System.Drawing.Color.Transparent;
            this.m_BorderColorButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_BorderColorButton, "m_BorderColorButton");
            this.m_BorderColorButton.Name = "m_BorderColorButton";
            this.m_BorderColorButton.Click += new System.EventHandler(this.HandleBorderColorButtonClick);
            //
            // m_NoBorderColorButton
            //
            this.m_NoBorderColorButton.BackColor = System.Drawing.Color.Transparent;
            this.m_NoBorderColorButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_NoBorderColorButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.No_Line_Color;
            resources.ApplyResources(this.m_NoBorderColorButton, "m_NoBorderColorButton");
            this.m_NoBorderColorButton.Name = "m_NoBorderColorButton";
            this.m_NoBorderColorButton.Click += new System.EventHandler(this.HandleNoBorderColorButtonClick);
            //
            // m_BorderLineWidthButton
            //
            this.m_BorderLineWidthButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_BorderLineWidthButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                                                                                              this.OnePixelLineStyleMenuItem,
                                                                                                              this.TwoPixelLineStyleMenuItem,
                                                                                                              this.ThreePixelLineStyleMenuItem,
                                                                                                              this.FourPixelLineStyleMenuItem,
                                                                                                              this.SixPixelLineStyleMenuItem,
                                                                                                              this.EightPixelLineStyleMenuItem});
            resources.ApplyResources(this.m_BorderLineWidthButton, "m_BorderLineWidthButton");
            this.m_BorderLineWidthButton.Name = "m_BorderLineWidthButton";
            //
            // OnePixelLineStyleMenuItem
            //
            this.OnePixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.OnePixelLineStyleMenuItem, "OnePixelLineStyleMenuItem");
            this.OnePixelLineStyleMenuItem.CheckOnClick = true;
            this.OnePixelLineStyleMenuItem.Name = "OnePixelLineStyleMenuItem";
            this.OnePixelLineStyleMenuItem.Tag = 1;
            this.OnePixelLineStyleMenuItem.Click += new System.EventHandler(this.HandleLineWidthMenuItemClick);
            //
            // TwoPixelLineStyleMenuItem
            //
            this.TwoPixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.TwoPixelLineStyleMenuItem, "TwoPixelLineStyleMenuItem");
            this.TwoPixelLineStyleMenuItem.CheckOnClick = true;
            this.TwoPixelLineStyleMenuItem.Name = "TwoPixelLineStyleMenuItem";
            this.TwoPixelLineStyleMenuItem.Tag = 2;
            this.TwoPixelLineStyleMenuItem.Click += new System.EventHandler(this.HandleLineWidthMenuItemClick);
            //
            // ThreePixelLineStyleMenuItem
            //
            this.ThreePixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.ThreePixelLineStyleMenuItem, "ThreePixelLineStyleMenuItem");
            this.ThreePixelLineStyleMenuItem.CheckOnClick = true;
            this.ThreePixelLineStyleMenuItem.Name = "ThreePixelLineStyleMenuItem";
            this.ThreePixelLineStyleMenuItem.Tag = 3;
            this.ThreePixelLineStyleMenuItem.Click += new System.EventHandler(this.HandleLineWidthMenuItemClick);
            //
            // FourPixelLineStyleMenuItem
            //
            this.FourPixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.FourPixelLineStyleMenuItem, "FourPixelLineStyleMenuItem");
            this.FourPixelLineStyleMenuItem.CheckOnClick = true;
            this.FourPixelLineStyleMenuItem.Name = "FourPixelLineStyleMenuItem";
            this.FourPixelLineStyleMenuItem.Tag = 4;
            this.FourPixelLineStyleMenuItem.Click += new System.EventHandler(this.HandleLineWidthMenuItemClick);
            //
            // SixPixelLineStyleMenuItem
            //
            this.SixPixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.SixPixelLineStyleMenuItem, "SixPixelLineStyleMenuItem");
            this.SixPixelLineStyleMenuItem.CheckOnClick = true;
            this.SixPixelLineStyleMenuItem.Name = "SixPixelLineStyleMenuItem";
            this.SixPixelLineStyleMenuItem.Tag = 6;
            this.SixPixelLineStyleMenuItem.Click += new System.EventHandler(this.HandleLineWidthMenuItemClick);
            //
            // EightPixelLineStyleMenuItem
            //
            this.EightPixelLineStyleMenuItem.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.EightPixelLineStyleMenuItem, "EightPixelLineStyleMenuItem");
            this.EightPixelLineStyleMenuItem.CheckOnClick = true;
            this.EightPixelLineStyleMenuItem.Name = "EightPixelLineStyleMenuItem";
            this.EightPixelLineStyleMenuItem.Tag = 8;
            this.EightPixelLineStyleMenuItem.Click += new System.EventHandler(this.HandleLineWidthMenuItemClick);
            //
            // m_BorderLineStyleButton
            //
            this.m_BorderLineStyleButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_BorderLineStyleButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                                                                                              this.SolidDashStyleMenuItem,
                                                                                                              this.DotDashStyleMenuItem,
                                                                                                              this.DashDashStyleMenuItem,
                                                                                                              this.DashDotDashStyleMenuItem,
                                                                                                              this.LongDashDashStyleMenuItem});
            resources.ApplyResources(this.m_BorderLineStyleButton, "m_BorderLineStyleButton");
            this.m_BorderLineStyleButton.Name = "m_BorderLineStyleButton";
            //
            // SolidDashStyleMenuItem
            //
            this.SolidDashStyleMenuItem.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.SolidDashStyleMenuItem, "SolidDashStyleMenuItem");
            this.SolidDashStyleMenuItem.CheckOnClick = true;
            this.SolidDashStyleMenuItem.Name = "SolidDashStyleMenuItem";
            this.SolidDashStyleMenuItem.Tag = "Solid";
            this.SolidDashStyleMenuItem.Click += new System.EventHandler(this.HandleLineStyleMenuItemClick);
            //
            // DotDashStyleMenuItem
            //
            this.DotDashStyleMenuItem.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.DotDashStyleMenuItem, "DotDashStyleMenuItem");
            this.DotDashStyleMenuItem.CheckOnClick = true;
            this.DotDashStyleMenuItem.Name = "DotDashStyleMenuItem";
            this.DotDashStyleMenuItem.Tag = "Dot";
            this.DotDashStyleMenuItem.Click += new System.EventHandler(this.HandleLineStyleMenuItemClick);
            //
            // DashDashStyleMenuItem
            //
            this.DashDashStyleMenuItem.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.DashDashStyleMenuItem, "DashDashStyleMenuItem");
            this.DashDashStyleMenuItem.CheckOnClick = true;
            this.DashDashStyleMenuItem.Name = "DashDashStyleMenuItem";
            this.DashDashStyleMenuItem.Tag = "Dash";
            this.DashDashStyleMenuItem.Click += new System.EventHandler(this.HandleLineStyleMenuItemClick);
            //
            // DashDotDashStyleMenuItem
            //
            this.DashDotDashStyleMenuItem.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.DashDotDashStyleMenuItem, "DashDotDashStyleMenuItem");
            this.DashDotDashStyleMenuItem.CheckOnClick = true;
            this.DashDotDashStyleMenuItem.Name = "DashDotDashStyleMenuItem";
            this.DashDotDashStyleMenuItem.Tag = "DashDot";
            this.DashDotDashStyleMenuItem.Click += new System.EventHandler(this.HandleLineStyleMenuItemClick);
            //
            // LongDashDashStyleMenuItem
            //
            this.LongDashDashStyleMenuItem.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.LongDashDashStyleMenuItem, "LongDashDashStyleMenuItem");
            this.LongDashDashStyleMenuItem.CheckOnClick = true;
            this.LongDashDashStyleMenuItem.Name = "LongDashDashStyleMenuItem";
            this.LongDashDashStyleMenuItem.Tag = "LongDash";
            this.LongDashDashStyleMenuItem.Click += new System.EventHandler(this.HandleLineStyleMenuItemClick);
            //
            // m_ToolTipLabel
            //
            resources.ApplyResources(this.m_ToolTipLabel, "m_ToolTipLabel");
            this.m_ToolTipLabel.Name = "m_ToolTipLabel";
            //
            // m_ToolTipTextBox
            //
            resources.ApplyResources(this.m_ToolTipTextBox, "m_ToolTipTextBox");
            this.m_ToolTipTextBox.Name = "m_ToolTipTextBox";
            this.m_ToolTipTextBox.TextChanged += new System.EventHandler(this.HandleToolTipTextBoxTextChanged);
            //
            // m_DeleteHotspotToolStrip
            //
            this.m_DeleteHotspotToolStrip.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.m_DeleteHotspotToolStrip, "m_DeleteHotspotToolStrip");
            this.m_DeleteHotspotToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_DeleteHotspotToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                                                                                      this.m_DeleteHotspotToolStripSeparator1,
                                                                                                      this.m_DeleteHotspotButton,
                                                                                                      this.m_DeleteHotspotToolStripSeparator2});
            this.m_DeleteHotspotToolStrip.Name = "m_DeleteHotspotToolStrip";
            this.m_DeleteHotspotToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            //
            // m_DeleteHotspotToolStripSeparator1
            //
            this.m_DeleteHotspotToolStripSeparator1.Name = "m_DeleteHotspotToolStripSeparator1";
            resources.ApplyResources(this.m_DeleteHotspotToolStripSeparator1, "m_DeleteHotspotToolStripSeparator1");
            //
            // m_DeleteHotspotButton
            //
            this.m_DeleteHotspotButton.BackColor = System.Drawing.Color.Transparent;
            this.m_DeleteHotspotButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_DeleteHotspotButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Delete;
            resources.ApplyResources(this.m_DeleteHotspotButton, "m_DeleteHotspotButton");
            this.m_DeleteHotspotButton.Name = "m_DeleteHotspotButton";
            this.m_DeleteHotspotButton.Click += new System.EventHandler(this.HandleDeleteHotspotButtonClick);
            //
            // m_DeleteHotspotToolStripSeparator2
            //
            this.m_DeleteHotspotToolStripSeparator2.Name = "m_DeleteHotspotToolStripSeparator2";
            resources.ApplyResources(this.m_DeleteHotspotToolStripSeparator2, "m_DeleteHotspotToolStripSeparator2");
            //
            // m_BorderLineColorDialog
            //
            this.m_BorderLineColorDialog.Color = System.Drawing.Color.Purple;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_DeleteHotspotToolStrip);
            this.Controls.Add(this.m_ToolTipTextBox);
            this.Controls.Add(this.m_ToolTipLabel);
            this.Controls.Add(this.m_BorderToolStrip);
            this.Controls.Add(this.m_HighlightLabel);
            this.Controls.Add(this.m_EditLinkButton);
            this.Name = "HotspotEditingControl";
            this.m_BorderToolStrip.ResumeLayout(false);
            this.m_BorderToolStrip.PerformLayout();
            this.m_DeleteHotspotToolStrip.ResumeLayout(false);
            this.m_DeleteHotspotToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public HotspotEditingControl()
        {
            // No callout box or hotspot is attached yet; the panel is first disabled when
            // CalloutBoxes is assigned.
            InitializeComponent();            
        }

        public IList<ICalloutBox> CalloutBoxes
        {
            get
            {
                // After a rejected assignment this returns null, not the list that was passed in.
                return m_CalloutBoxes;
            }
            set
            {
                // This unsubscribes before the field is cleared, because the CalloutBox getter
                // asserts that the list is non-null and holds exactly one box.
                if (m_CalloutBoxes != null) //old boxes not null
                {
                    UnsubscribeToCalloutBox();
                    m_CalloutBoxes = null;
                }

                // Anything else leaves m_CalloutBoxes null: a null list, no boxes, several boxes,
                // or a box without a parent callout. No hotspot events are then received.
                if (value != null && //new boxes is not null 
                    value.Count == 1 && //there is only ONE new box (not support multiple boxes)
                    value[0].ParentCallout != null // new box is not a blank doc callout box                    
                    )
                {
                    m_CalloutBoxes = value;
                    // For example, a list holding two boxes fails the Count check, so the property
                    // then reads back as null and nothing is subscribed.
                    SubscribeToCalloutBox();
                }

                // This runs even when a new box is accepted, so the panel stays disabled until
                // that box raises HotspotSelected with a hotspot.
                Disable();
            }
        }

        /// <summary>
        /// Supplies the knowledge object's location and the active configuration's animation and
        /// snapshot names to the link editor.
        /// </summary>
        public IKnowledgeObjectContext Context
        {
            private get;
            set;
        }

        /// <summary>
        /// Both tool strips share one renderer, so they look alike.
        /// </summary>
        public void SetToolstripRenderer(ToolStripRenderer renderer)
        {
            m_BorderToolStrip.Renderer = renderer;            
            m_DeleteHotspotToolStrip.Renderer = renderer;
        }        
        
        #region Events Handling

        /// <summary>
        /// Raised only by the single subscribed callout box; a null Value means the selection was
        /// cleared.
        /// </summary>
        private void HandleHotspotSelected(
            object sender, 
            RallaLia.Extensibility.Events.EventArgs<IHotspot> e)
        {            
            // This detaches from the previous hotspot first, so edits to it no longer reach this
            // panel once another hotspot or none is selected.
            if (m_SelectedHotspot != null)
            {
                m_SelectedHotspot.TooltipChanged -= HandleSelectedHotspotTooltipChanged;
                m_SelectedHotspot.BorderColorChanged -= HandleSelectedHotspotBorderColorChanged;
                m_SelectedHotspot.BorderLineWidthChanged -= HandleSelectedHotspotBorderLineWidthChanged;
                m_SelectedHotspot.BorderLineStyleChanged -= HandleSelectedHotspotBorderLineStyleChanged;
            }

            if (e.Value == null)
            {
                // Disable runs before the field is cleared. It empties the tooltip box while the
                // box is disabled, so nothing is written to the old or a null hotspot.
                Disable();
                m_SelectedHotspot = null;
                return;
            }

            // The field is set before Enable so that the panel's own handlers, once reachable, act
            // on the new hotspot.
            m_SelectedHotspot = e.Value;
            Enable(e.Value.Tooltip, e.Value.BorderColor, e.Value.BorderLineWidth, e.Value.BorderLineStyle);

            // Subscribing after Enable means later changes, whether made through this panel or
            // elsewhere, come back through the handlers below and refresh the controls.
            m_SelectedHotspot.TooltipChanged += HandleSelectedHotspotTooltipChanged;
            m_SelectedHotspot.BorderColorChanged += HandleSelectedHotspotBorderColorChanged;
            m_SelectedHotspot.BorderLineWidthChanged += HandleSelectedHotspotBorderLineWidthChanged;
            m_SelectedHotspot.BorderLineStyleChanged += HandleSelectedHotspotBorderLineStyleChanged;
        }

        private void HandleBorderColorButtonClick(
            object sender, 
            EventArgs e)
        {            
            // Cancelling leaves the hotspot's colour untouched, and the dialog keeps the colour it
            // was shown with.
            if (m_BorderLineColorDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            // The dialog already holds the hotspot's current colour, or the default, set by
            // SetBorderColor.
            m_SelectedHotspot.BorderColor = m_BorderLineColorDialog.Color;
        }

        private void HandleLineWidthMenuItemClick(
            object sender, 
            EventArgs e)
        {            
            // After this check the as-cast below cannot yield null.
            if ((sender is ToolStripMenuItem) == false)
            {
                return;
            }

            var menuItem = (sender as ToolStripMenuItem);
            // The items use CheckOnClick, so clicking an already checked item toggles it off.
            // Clearing all items and then checking the sender leaves exactly one checked.
            UncheckAllLineWidthMenuItems();
            // For example, clicking the 4 item while 2 is checked clears both and then checks only
            // 4, before the width 4 is written.
            menuItem.Checked = true;

            // Each width item's Tag is a boxed int (1, 2, 3, 4, 6 or 8), so this unboxing cast
            // fails for any other Tag type.
            m_SelectedHotspot.BorderLineWidth = (int)menuItem.Tag;
        }

        private void HandleLineStyleMenuItemClick(
            object sender, 
            EventArgs e)
        {            
            if ((sender is ToolStripMenuItem) == false)
            {
                return;
            }

            var menuItem = (sender as ToolStripMenuItem);
            // The same clear-then-check step as for widths keeps one style item checked.
            UncheckAllLineStyleMenuItems();
            menuItem.Checked = true;

            // Each style item's Tag must spell an OutlineDashStyle member exactly, for example
            // "DashDot"; Enum.Parse throws for any other text.
            m_SelectedHotspot.BorderLineStyle = (OutlineDashStyle)Enum.Parse(typeof(OutlineDashStyle), menuItem.Tag.ToString());
        }

        private void HandleDeleteHotspotButtonClick(
            object sender, 
            EventArgs e)
        {
            // The panel is not changed here; it is disabled only when HotspotSelected arrives with
            // no hotspot.
            m_SelectedHotspot.Delete();
        }

        private void HandleNoBorderColorButtonClick(
            object sender, 
            EventArgs e)
        {
            // A null colour means no border. When the hotspot reports it, SetBorderColor resets
            // the dialog to the default colour and disables this button.
            m_SelectedHotspot.BorderColor = null;
        }

        private void HandleToolTipTextBoxTextChanged(
            object sender, 
            EventArgs e)
        {
            // A disabled box means the text is being set by the panel itself, not typed by the
            // author.
            if (m_ToolTipTextBox.Enabled)
            {
                // Each keystroke writes the whole text, so typing "ab" writes "a" and then "ab".
                m_SelectedHotspot.Tooltip = m_ToolTipTextBox.Text;
            }
        }

        private void HandleEditLinkButtonClick(
            object sender, 
            EventArgs e)
        {            
            // Context must be set before this button is used, because its getter is private and it
            // is read here without a check.
            var linkEditor = new LinkEditor(
                                    Path.GetDirectoryName(Context.KnowledgeObject.KnowledgeObjectOriginalLocation),
                                    Context.ActiveConfiguration.AnimationManager.GetAnimationIdsToAnimationNames(),
                                    Context.ActiveConfiguration.SnapshotManager.GetSnapshotIdsToSnapshotNames());
            // The editor starts from the hotspot's current link.
            linkEditor.SetUpLink(m_SelectedHotspot.Link);
            // Only Cancel discards the edit; any other result applies the link.
            if (linkEditor.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }            
            
            // The returned link is bound back to this hotspot. Its node reference is cleared and
            // its interaction is reset to None.
            m_SelectedHotspot.Link = linkEditor.CurrentLink;
            // The returned link is then bound to the hotspot that is still held in
            // m_SelectedHotspot.
            m_SelectedHotspot.Link.Hotspot = m_SelectedHotspot;
            m_SelectedHotspot.Link.NodeReference = null;
            m_SelectedHotspot.Link.Interaction = RallaLia.PKM.Framework.UserInterface.Links.LinkInteraction.None;
        }              

        /// <summary>
        /// These keep the panel's controls in step when the selected hotspot reports a change to
        /// its tooltip, colour, width or style.
        /// </summary>
        private void HandleSelectedHotspotBorderLineStyleChanged(
            object sender, 
            RallaLia.Extensibility.Events.EventArgs<OutlineDashStyle, OutlineDashStyle> e)
        {            
            // Only the event's second value is applied to the style menu.
            SetBorderLineStyle(e.Value2);
        }

        private void HandleSelectedHotspotBorderLineWidthChanged(
            object sender, 
            RallaLia.Extensibility.Events.EventArgs<int, int> e)
        {            
            // A width with no matching Tag, for example 5, checks no item.
            SetBorderLineWidth(e.Value2);
        }

        private void HandleSelectedHotspotBorderColorChanged(
            object sender, 
            RallaLia.Extensibility.Events.EventArgs<Color?, Color?> e)
        {            
            // This is the only path that updates the no-border button's Enabled state after the
            // hotspot's colour changes.
            SetBorderColor(e.Value2);
        }

        private void HandleSelectedHotspotTooltipChanged(
            object sender, 
            RallaLia.Extensibility.Events.EventArgs<string, string> e)
        {            
            SetTooltipText(e.Value2);
        }      

        #endregion
        
        #region Component updating

        private void SetBorderLineStyle(OutlineDashStyle borderStyle)
        {            
            // If no item's Tag matches, for example a width of 5, nothing is checked.
            foreach (var menuItem in from object item in m_BorderLineStyleButton.DropDown.Items where item is ToolStripMenuItem select item as ToolStripMenuItem)
            {
                // The enum member's name is compared with the Tag text, so OutlineDashStyle.Dot
                // matches the item tagged "Dot".
                if (menuItem.Tag.ToString() == borderStyle.ToString())
                {
                    menuItem.Checked = true;
                    break;
                }
            }
        }

        private void SetBorderLineWidth(int borderWidth)
        {            
            foreach (var menuItem in from object item in m_BorderLineWidthButton.DropDown.Items where item is ToolStripMenuItem select item as ToolStripMenuItem)
            {
                // Tag is unboxed to int, which holds for all six width items set up in
                // InitializeComponent.
                if ((int)menuItem.Tag == borderWidth)
                {
                    menuItem.Checked = true;
                    break;
                }
            }
        }

        private void SetBorderColor(Color? color)
        {            
            // With no border colour the dialog falls back to the default, which matches the Purple
            // set in the designer. The "no border" button is disabled because there is no colour
            // to remove.
            m_BorderLineColorDialog.Color = color.HasValue ? color.Value : DefaultBorderLineColor;
            // For example, a null colour puts Purple in the dialog and disables the no-border
            // button, while Red puts Red in the dialog and enables it.
            m_NoBorderColorButton.Enabled = color.HasValue;
        }

        private void SetTooltipText(string tooltip)
        {            
            // Assigning Text raises TextChanged. Whether the text reaches the hotspot depends on
            // the box's Enabled state at that moment.
            m_ToolTipTextBox.Text = tooltip;
        }

        private void UncheckAllLineWidthMenuItems()
        {            
            // The chained assignment sets all six width items to false.
            OnePixelLineStyleMenuItem.Checked = 
                TwoPixelLineStyleMenuItem.Checked =
                ThreePixelLineStyleMenuItem.Checked =
                FourPixelLineStyleMenuItem.Checked =
                SixPixelLineStyleMenuItem.Checked =
                EightPixelLineStyleMenuItem.Checked = false;
        }

        private void UncheckAllLineStyleMenuItems()
        {            
            // The chained assignment sets all five style items to false.
            SolidDashStyleMenuItem.Checked =
                DotDashStyleMenuItem.Checked =
                DashDashStyleMenuItem.Checked =
                DashDotDashStyleMenuItem.Checked =
                LongDashDashStyleMenuItem.Checked = false;
        }

        #endregion
        
        /// <summary>
        /// This requires exactly one callout box, which the CalloutBoxes setter guarantees before
        /// it subscribes.
        /// </summary>
        private ICalloutBox CalloutBox
        {
            get
            {
                // The setter unsubscribes through this getter, so it has to run while
                // m_CalloutBoxes still holds the old one-box list.
                Invariant.ObjectNotNull(m_CalloutBoxes, "m_CalloutBoxes");
                Invariant.Check(m_CalloutBoxes.Count == 1, "m_CalloutBoxes.Count != 1");
                return m_CalloutBoxes[0];
            }
        }     

        /// <summary>
        /// The text box is disabled before its text is cleared, so the change handler skips the
        /// write. Otherwise the empty string would be written to the hotspot, or to a null
        /// selection.
        /// </summary>
        private void Disable()
        {            
            m_DeleteHotspotButton.Enabled = false;
            m_ToolTipTextBox.Enabled = false;
            m_ToolTipTextBox.Text = string.Empty;
            UncheckAllLineStyleMenuItems();
            UncheckAllLineWidthMenuItems();
            // Disabling the whole control also greys out its child controls. The user cannot then
            // trigger the handlers that read m_SelectedHotspot.
            Enabled = false;
        }

        /// <summary>
        /// The tooltip text is filled in while the text box is still disabled and only then
        /// enabled, so HandleToolTipTextBoxTextChanged does not write the loaded text straight back
        /// to the hotspot. The menus are unchecked first because SetBorderLineWidth and
        /// SetBorderLineStyle only ever check an item and never clear one.
        /// </summary>
        private void Enable(string tooltip, Color? borderColor, int borderWidth, OutlineDashStyle borderStyle)
        {            
            UncheckAllLineStyleMenuItems();
            UncheckAllLineWidthMenuItems();
            // The control is re-enabled before its children are set up, so they become usable as
            // soon as they are loaded.
            Enabled = true;

            m_DeleteHotspotButton.Enabled = true;

            SetTooltipText(tooltip);
            m_ToolTipTextBox.Enabled = true;

            // Colour, width and style are loaded after the tooltip. None of them writes to the
            // hotspot, because they change only the dialog and the menu check marks.
            SetBorderColor(borderColor);
            SetBorderLineWidth(borderWidth);
            SetBorderLineStyle(borderStyle);
        }

        private void SubscribeToCalloutBox()
        {            
            // Once subscribed, each HotspotSelected event from this box drives
            // HandleHotspotSelected.
            CalloutBox.HotspotSelected += HandleHotspotSelected;            
        }

        private void UnsubscribeToCalloutBox()
        {            
            // This must detach the same handler that SubscribeToCalloutBox attached, or the old
            // box would keep calling into this panel.
            CalloutBox.HotspotSelected -= HandleHotspotSelected;
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Used by SetBorderColor whenever the hotspot has no border colour.
        /// </summary>
        private static readonly Color DefaultBorderLineColor = Color.Purple;        

        /// <summary>
        /// Either null, or a list with exactly one box that has a parent callout; the setter allows
        /// no other state.
        /// </summary>
        private IList<ICalloutBox> m_CalloutBoxes;
        /// <summary>
        /// The hotspot whose four change events are subscribed. It is null while nothing is
        /// selected.
        /// </summary>
        private IHotspot m_SelectedHotspot;

        private System.Windows.Forms.Button m_EditLinkButton;
        private System.Windows.Forms.Label m_HighlightLabel;
        private System.Windows.Forms.ToolStrip m_BorderToolStrip;
        private System.Windows.Forms.ToolStripButton m_BorderColorButton;
        private System.Windows.Forms.ToolStripButton m_NoBorderColorButton;
        private System.Windows.Forms.ToolStripDropDownButton m_BorderLineWidthButton;
        private System.Windows.Forms.ToolStripDropDownButton m_BorderLineStyleButton;
        private System.Windows.Forms.Label m_ToolTipLabel;
        private System.Windows.Forms.TextBox m_ToolTipTextBox;
        private System.Windows.Forms.ToolStrip m_DeleteHotspotToolStrip;
        private System.Windows.Forms.ToolStripButton m_DeleteHotspotButton;
        private System.Windows.Forms.ToolTip m_ToolTip;
        private ImageOnlyMenuItem OnePixelLineStyleMenuItem;
        private ImageOnlyMenuItem TwoPixelLineStyleMenuItem;
        private ImageOnlyMenuItem ThreePixelLineStyleMenuItem;
        private ImageOnlyMenuItem FourPixelLineStyleMenuItem;
        private ImageOnlyMenuItem SixPixelLineStyleMenuItem;
        private ImageOnlyMenuItem EightPixelLineStyleMenuItem;
        private ImageOnlyMenuItem SolidDashStyleMenuItem;
        private ImageOnlyMenuItem DotDashStyleMenuItem;
        private ImageOnlyMenuItem DashDashStyleMenuItem;
        private ImageOnlyMenuItem DashDotDashStyleMenuItem;
        private ImageOnlyMenuItem LongDashDashStyleMenuItem;
        /// <summary>
        /// Serves both as the colour picker and as the store for the current colour, which
        /// SetBorderColor keeps in step with the hotspot.
        /// </summary>
        private ColorDialog m_BorderLineColorDialog;
        private ToolStripSeparator m_DeleteHotspotToolStripSeparator1;
        private ToolStripSeparator m_DeleteHotspotToolStripSeparator2;
    }
}
