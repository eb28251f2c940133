/*
 * Shows a panel where the user picks one animation for a play-animation task action. Initialize
 * fills the list view from the active configuration's animations, sorted by name, and tags each
 * row with the animation's ID. Setting Action then selects the row whose tag matches the action's
 * AnimationID, or the first row if the action has none. After that, each selection change by the
 * user writes the chosen ID back into the action. Rows are only added by Initialize, so setting
 * Action before Initialize finds no row to select.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.Producer.Tasks;
using RallaLia.PKM.UserInterface.PropertyGrid;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties
{
    public partial class AnimationActionProperties : ActionPropertiesBase
    {
        /// <summary>
        /// Formats minutes and seconds as two digits and tenths as one, so 1 min 5.37 s becomes
        /// "01:05.3".
        /// </summary>
        private static readonly string TimeFormat = "{0,2:00}:{1,2:00}.{2,1:0}";
        private static readonly int OrderValue = 200;
        private PlayAnimationAction m_Action;
        /// <summary>
        /// Set to false only while the Action setter changes the selection itself. While false,
        /// AnimationSelectionChanged leaves the action alone.
        /// </summary>
        private bool m_UpdateAction = true;

        #region Constructors

        public AnimationActionProperties()
        {
            InitializeComponent();
            // AnimationImageList is created in InitializeComponent, so this call has to come after
            // it.
            PopulateImageLists();

            m_ActionType = "Play animation";
            m_OrderValue = OrderValue;

            m_AnimationListView.SelectedIndexChanged +=
                new EventHandler(AnimationSelectionChanged);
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
                // A value of any other action type becomes null here, and the list is left with no
                // selection.
                m_Action = value as PlayAnimationAction;
                // Clearing and re-selecting rows raises SelectedIndexChanged. With the handler
                // active, it would set the action's AnimationID to empty before the lookup below
                // could read it.
                m_UpdateAction = false;
                m_AnimationListView.SelectedItems.Clear();
                if (m_Action != null)
                {
                    // Check if an animation has been selected

                    if (!String.IsNullOrEmpty(m_Action.AnimationID))
                    {
                        // Linear search by ID. If no row matches, nothing is selected and the
                        // action's AnimationID stays as it was.
                        for (int i = 0; i < m_AnimationListView.Items.Count; i++)
                        {
                            string id = m_AnimationListView.Items[i].Tag as string;
                            if (id == m_Action.AnimationID)
                            {
                                m_AnimationListView.SelectedIndices.Add(i);
                                break;
                            }
                        }
                    }
                    else if (m_AnimationListView.Items.Count > 0)
                    {
                        // No animation has been selected, just select the first one

                        m_AnimationListView.SelectedIndices.Add(0);

                        // The default pick must be written to the action here, because the
                        // selection handler is switched off at this point.
                        ListViewItem normal = m_AnimationListView.Items[0];
                        m_Action.AnimationID = normal.Tag as string;
                    }
                }
                m_UpdateAction = true;
            }
        }

        public override Image Icon
        {
            get
            {
                // PopulateImageLists puts exactly one image into IconImageList, at index 0.
                Precondition.Check(IconImageList.Images.Count > 0, "Icon missing");
                return IconImageList.Images[0];
            }
        }

        public override ITaskAction NewActionInstance
        {
            get
            {
                // Fails the precondition when no step has been set yet.
                Precondition.ObjectNotNull(m_Step, "Step not initialized");
                return new PlayAnimationAction(m_Step);
            }
        }

        #endregion

        #region Methods

        public override void Initialize(ITaskStep step)
        {
            Precondition.ObjectNotNull(m_Host, "m_Host");

            // Clearing first means calling Initialize again rebuilds the list instead of adding
            // duplicate rows.
            m_AnimationListView.Items.Clear();

            // With no active configuration the list stays empty.
            if (m_Host.CurrentSession.Context.ActiveConfiguration != null)
            {
                IEnumerable<IKeyFrameDictionary> animations = GetAnimationsSortedByName();
                foreach (IKeyFrameDictionary animation in animations)
                {
                    string[] text = new string[] {
                        animation.Name,
                        TimeSpanToString(animation.Length)
                    };

                    // Image index 1 is the with-audio picture and 0 the without-audio one,
                    // matching the order in which PopulateImageLists adds them.
                    ListViewItem item = new ListViewItem(text,
                        animation.HasAudioForAnimation(true) ? 1 : 0);
                    // The ID tag is what the Action setter and the selection handler compare
                    // against.
                    item.Tag = animation.ID;
                    m_AnimationListView.Items.Add(item);
                }
            }

            base.Initialize(step);
        }

        public override bool ValidateAction(ITaskStep step, ActionSequence actionSequence)
        {
            // Every action is accepted, even one with no animation chosen.
            return true;
        }

        private void AnimationSelectionChanged(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_AnimationListView, "m_AnimationListView");

            if (m_UpdateAction)
            {
                Precondition.ObjectNotNull(m_Action, "m_Action");
                // Cleared first, so an empty selection leaves the action with an empty ID.
                m_Action.AnimationID = String.Empty;
                ListView.SelectedListViewItemCollection items = m_AnimationListView.SelectedItems;

                if (items.Count > 0)
                {
                    Invariant.Check(items[0].Tag is string, "Invalid Tag in list");
                    string id = items[0].Tag as string;
                    m_Action.AnimationID = id;
                }
            }
        }

        /// <summary>
        /// Resize the columns when the size of the list view changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewSizeChanged(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_AnimationListView, "m_AnimationListView");

            m_AnimationListView.BeginUpdate();
            // The columns are first sized to their content. Then Name is shrunk only if it would
            // spill past the control. Example: control width 225 and Time width 40 give 225 − 40 −
            // 8 = 177, so a 200-pixel Name column becomes 177, while a 150-pixel one is left as
            // is.
            m_AnimationListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

            int width = m_AnimationListView.Width - TimeColumn.Width - 8;
            if (width < NameColumn.Width)
            {
                NameColumn.Width = width;
            }
            m_AnimationListView.EndUpdate();
        }

        private void PopulateImageLists()
        {
            IconImageList.Images.Clear();
            IconImageList.Images.Add(Properties.Resources.Animation);

            AnimationImageList.Images.Clear();
            AnimationImageList.Images.Add(Properties.Resources.AnimationWithoutAudio);
            AnimationImageList.Images.Add(Properties.Resources.AnimationWithAudio);
        }

        private string TimeSpanToString(TimeSpan time)
        {
            // Hours are dropped and milliseconds are cut down to tenths, so 1:02:03.456 shows as
            // "02:03.4".
            return String.Format(TimeFormat, time.Minutes, time.Seconds, time.Milliseconds / 100);
        }

        private IEnumerable<IKeyFrameDictionary> GetAnimationsSortedByName()
        {
            // The dictionary values are copied into a new list, so sorting does not touch the
            // manager's collection.
            List<IKeyFrameDictionary> names = new List<IKeyFrameDictionary>(
                m_Host.CurrentSession.Context.ActiveConfiguration.AnimationManager.KeyFrameDictionaries.Values);
            // Case-insensitive invariant-culture comparison, so "alpha" sorts before "Beta".
            names.Sort(delegate(IKeyFrameDictionary a1, IKeyFrameDictionary a2)
                { return String.Compare(a1.Name, a2.Name, StringComparison.InvariantCultureIgnoreCase); });
            return names;
        }

        #endregion
    }
}
