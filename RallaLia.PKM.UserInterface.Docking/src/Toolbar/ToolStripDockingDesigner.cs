/*
 * Keeps two registries that the Windows Forms designer toggles through extender properties: one of
 * docking tool strips and one of tool strip panels. It copies panel membership onto each
 * registered strip. Enabling a strip hands it the current panel list. Enabling or disabling a
 * panel afterwards adds or removes that panel on every strip already registered. Both paths run
 * through the two lists, so strips and panels can be enabled in either order and each panel still
 * reaches each strip. Disposal releases only the internal components container.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace RallaLia.PKM.UserInterface.Docking.Toolbar
{
    /// <summary>
    /// Adds designer properties marking which docking tool strips may dock and which panels accept
    /// them, and keeps both lists in step.
    /// </summary>
    [ProvideProperty("CanDock", typeof(DockableToolStrip))]
    [ProvideProperty("SupportToolbarDocking", typeof(System.Windows.Forms.ToolStripPanel))]
    public class ToolStripDockingDesigner : Component, IExtenderProvider
    {
        public ReadOnlyCollection<ToolStripPanel> DockableAreas
        {
            get
            {
                // The wrapper is a live read-only view over the panel list, so later enables and
                // disables show through it without reading the property again.
                return new ReadOnlyCollection<ToolStripPanel>(m_DockablePanels);
            }
        }

        public ToolStripDockingDesigner()
        {
            InitializeComponent();
        }

        public ToolStripDockingDesigner(IContainer container)
        {
            // Adding to the container ties this component's disposal to the container's.
            container.Add(this);

            InitializeComponent();
        }

        public bool CanExtend(object extendee)
        {
            // The designer offers the two extender properties only on panels and dockable strips,
            // and anything else gets false.
            if (extendee is ToolStripPanel || extendee is DockableToolStrip)
            { 
                return true;
            }

            return false;
        }

        [Description(CanDockPropertyDescription)]
        public bool GetCanDock(DockableToolStrip toolStrip)
        {
            // Membership in the list is the property value, so a strip that was never set reads
            // false.
            return m_DockableToolStrips.Contains(toolStrip);
        }

        /// <summary>
        /// A newly enabled strip receives all panels marked so far; disabling clears every area it
        /// had, including ones added directly.
        /// </summary>
        public void SetCanDock(DockableToolStrip toolStrip, bool canDock)
        {
            if (canDock)
            {
                // A repeated true leaves the strip alone instead of handing it the list a second
                // time.
                if (!m_DockableToolStrips.Contains(toolStrip))
                {
                    m_DockableToolStrips.Add(toolStrip);
                    // With no panels marked yet the call is skipped, and panels marked later reach
                    // the strip one at a time.
                    if (m_DockablePanels.Count > 0)
                    {
                        toolStrip.SetDockableAreas(m_DockablePanels);
                    }
                }
            }
            else
            {
                // Setting false on a strip that was never registered does nothing, so its areas
                // are not cleared.
                if (m_DockableToolStrips.Contains(toolStrip))
                {
                    m_DockableToolStrips.Remove(toolStrip);
                    toolStrip.ClearDockableAreas();
                }
            }
        }

        [Description(SupportToolbarDockingPropertyDescription)]
        public bool GetSupportToolbarDocking(System.Windows.Forms.ToolStripPanel panel)
        {
            // As with strips, a panel that was never marked reads false.
            return m_DockablePanels.Contains(panel);
        }

        /// <summary>
        /// Panels enabled or disabled later are added to or removed from every dockable strip; the
        /// contains checks avoid the duplicate and missing-area invariants.
        /// </summary>
        public void SetSupportToolbarDocking(ToolStripPanel panel, bool enableSupport)
        {
            if (enableSupport)
            {
                if (!m_DockablePanels.Contains(panel))
                {
                    m_DockablePanels.Add(panel);

                    foreach (DockableToolStrip toolStrip in m_DockableToolStrips)
                    {
                        if (!toolStrip.DockableAreas.Contains(panel))
                        {
                            toolStrip.AddDockableArea(panel);
                        }
                    }
                }
            }
            else
            {
                if (m_DockablePanels.Contains(panel))
                {
                    m_DockablePanels.Remove(panel);

                    // Only strips registered now are updated, and strips enabled later get the
                    // list with this panel already gone.
                    foreach (DockableToolStrip toolStrip in m_DockableToolStrips)
                    {
                        if (toolStrip.DockableAreas.Contains(panel))
                        {
                            toolStrip.RemoveDockableArea(panel);
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                // Only managed resources are released, and only when disposing is true.
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        private const string CanDockPropertyDescription = "Boolean property to enable the toolbar to dock to areas other than its parent.";
        private const string SupportToolbarDockingPropertyDescription = "Boolean property to enable the panel to allow toolbar to dock.";

        System.ComponentModel.IContainer components;

        /// <summary>
        /// Holds each panel at most once because adds are guarded by Contains, and it is the source
        /// handed to strips and exposed through DockableAreas.
        /// </summary>
        private List<ToolStripPanel> m_DockablePanels = new List<ToolStripPanel>();
        /// <summary>
        /// Holds strips registered through SetCanDock, each at most once, and only these receive
        /// panel changes.
        /// </summary>
        private List<DockableToolStrip> m_DockableToolStrips = new List<DockableToolStrip>();
    }
}
