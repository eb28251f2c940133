/*
 * Shows a panel for a show-callouts action: a multi-select list of callouts plus a display
 * duration in seconds. Initialize lists the session's callouts, tags each row with the callout's
 * ID, and picks an icon key from whether the callout is acknowledgeable and whether it has
 * hotspots. Setting Action selects every row whose ID is in the action's CalloutIDs and loads its
 * Duration. The m_UpdateAction flag keeps the change handlers from editing the action during that
 * step. Afterwards, selection and duration edits are written straight into the action.
 */
using System;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.Producer.Tasks;
using RallaLia.PKM.UserInterface.PropertyGrid;
using System.Drawing;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties
{
    public partial class CalloutActionProperties : ActionPropertiesBase
    {
        private static readonly int OrderValue = 300;
        /// <summary>
        /// These keys name images in CalloutImageList; GetCalloutIconKey returns one of them for
        /// each list row.
        /// </summary>
        private static readonly string CalloutIconKey = "Callout";
        private static readonly string AckCalloutIconKey = "AckCallout";
        private static readonly string LinkCalloutIconKey = "LinkCallout";
        private static readonly string AckLinkCalloutIconKey = "AckLinkCallout";
        /// <summary>
        /// False only while the Action setter updates the controls, so the two handlers do not
        /// write back into the action.
        /// </summary>
        private bool m_UpdateAction = true;
        private ShowCalloutAction m_Action;

        #region Constructors

        public CalloutActionProperties()
        {
            InitializeComponent();
            PopulateImageLists();

            m_ActionType = "Show callouts";
            m_OrderValue = OrderValue;

            m_CalloutListView.SelectedIndexChanged +=
                new EventHandler(OnSelectedIndexChanged);
            m_DurationUpDown.ValueChanged +=
                new EventHandler(OnDurationValueChanged);
        }

        #endregion

        #region Properties

        public override ITaskAction Action
        {
            get
            {
                return m_Action;
            }
            set
            {
                Precondition.ObjectNotNull(m_CalloutListView, "m_CalloutListView");
                m_Action = value as ShowCalloutAction;
                // Without this, clearing the selection would empty the new action's CalloutIDs
                // before the loop below reads them.
                m_UpdateAction = false;
                m_CalloutListView.SelectedItems.Clear();
                if (m_Action != null)
                {
                    // There is no break, so every matching row is selected. IDs with no row in the
                    // list are ignored.
                    foreach (string calloutID in m_Action.CalloutIDs)
                    {
                        for (int i = 0; i < m_CalloutListView.Items.Count; i++)
                        {
                            string listid = m_CalloutListView.Items[i].Tag as string;
                            if (listid == calloutID)
                            {
                                m_CalloutListView.SelectedIndices.Add(i);
                            }
                        }
                    }
                    // Duration is converted to decimal. NumericUpDown throws if the value lies
                    // outside its 0 to 1000 range.
                    m_DurationUpDown.Value = m_Action.Duration;
                    // The duration box is enabled only when none of the selected callouts is
                    // acknowledgeable.
                    m_DurationUpDown.Enabled = ActionContainsNonAcknowledgableCallouts();
                }
                m_UpdateAction = true;
            }
        }

        public override Image Icon
        {
            get
            {
                Precondition.Check(IconImageList.Images.Count > 0,
                    "Icon missing");
                return IconImageList.Images[0];
            }
        }

        public override ITaskAction NewActionInstance
        {
            get
            {
                return new ShowCalloutAction(m_Step);
            }
        }

        #endregion

        #region Methods

        public override void Initialize(ITaskStep step)
        {
            Precondition.ObjectNotNull(m_Host, "m_Host");

            m_CalloutListView.Items.Clear();
            if (m_Host.CurrentSession.Context.ActiveConfiguration != null)
            {
                foreach (ICallout c in m_Host.CurrentSession.Context.CalloutManager.Callouts)
                {
                    // The list view sorts ascending by display text, so row order differs from the
                    // manager's order. That is why rows are matched by their ID tag, not by index.
                    ListViewItem item = new ListViewItem(c.DisplayText, GetCalloutIconKey(c));
                    item.Tag = c.ID;
                    m_CalloutListView.Items.Add(item);
                }
            }

            base.Initialize(step);
        }

        public override bool ValidateAction(ITaskStep step, ActionSequence actionSequence)
        {
            return true;
        }

        /// <summary>
        /// Acknowledgeable with hotspots gives "AckLinkCallout", acknowledgeable alone gives
        /// "AckCallout", hotspots alone gives "LinkCallout", and neither gives "Callout".
        /// </summary>
        private static string GetCalloutIconKey(ICallout callout)
        {
            if (callout.IsAcknowledgeable && callout.Hotspots.Count > 0)
            {
                return AckLinkCalloutIconKey;
            }
            else if (callout.IsAcknowledgeable)
            {
                return AckCalloutIconKey;
            }
            else if (callout.Hotspots.Count > 0)
            {
                return LinkCalloutIconKey;
            }
            else 
            {
                return CalloutIconKey;
            }
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_UpdateAction)
            {
                // CalloutIDs is rebuilt from scratch using the current selection, so an empty
                // selection leaves it empty.
                m_Action.CalloutIDs.Clear();
                foreach (ListViewItem item in m_CalloutListView.SelectedItems)
                {
                    Invariant.Check(item.Tag is string, "Invalid Tag in list");
                    m_Action.CalloutIDs.Add(item.Tag as string);
                    m_DurationUpDown.Enabled = ActionContainsNonAcknowledgableCallouts();
                }
            }
        }

        private void OnDurationValueChanged(object sender, EventArgs e)
        {
            if (m_UpdateAction)
            {
                // The control holds whole numbers from 0 to 1000, so the cast to uint keeps the
                // value.
                m_Action.Duration = (uint)m_DurationUpDown.Value;
            }
        }

        private void OnListViewSizeChanged(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_CalloutListView, "m_CalloutListView");

            foreach (ColumnHeader column in m_CalloutListView.Columns)
            {
                column.Width = -2;      // Auto resize to fit remaining space
            }
        }

        /// <summary>
        /// Returns false at the first ID that resolves to an acknowledgeable callout. IDs the
        /// manager cannot resolve are skipped, and an empty list returns true. Example: IDs {A
        /// acknowledgeable, B not} gives false.
        /// </summary>
        private bool ActionContainsNonAcknowledgableCallouts()
        {
            foreach (string id in m_Action.CalloutIDs)
            {
                ICallout callout = m_Host.CurrentSession.Context.CalloutManager.GetCallout(id);
                if (callout != null && callout.IsAcknowledgeable) return false;
            }
            return true;
        }

        private void PopulateImageLists()
        {
            // Icon reads index 0 of IconImageList, so exactly one image goes in here.
            IconImageList.Images.Clear();
            IconImageList.Images.Add(Properties.Resources.Callout);

            CalloutImageList.Images.Clear();
            CalloutImageList.Images.Add(CalloutIconKey, Properties.Resources.Callout);
            CalloutImageList.Images.Add(AckCalloutIconKey, Properties.Resources.Callout_Ack);
            CalloutImageList.Images.Add(LinkCalloutIconKey, Properties.Resources.Callout_Link);
            CalloutImageList.Images.Add(AckLinkCalloutIconKey, Properties.Resources.Callout_Ack_Link);
        }
        #endregion
    }
}
