/*
 * Shows a dialog that edits the lighting material of the selected part nodes with four track bars
 * and previews each change. On opening, it captures the selected part nodes, loads the bars from
 * the part's material when exactly one is selected, and clears the selection. Each bar move builds
 * one material per node and hands it to a single preview action, which is created on first use. OK
 * commits that action, pushes it onto the undo stack and raises a context-modified event. Cancel
 * or closing the window cancels an uncommitted preview, and both buttons reselect the captured
 * nodes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Extension.ModelEdit.UndoRedo;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;


namespace RallaLia.PKM.Extension.ModelEdit.GUI
{
    public partial class MaterialSettingsPalette : Form
    {
        // Members
        private SetNodeMaterialsAction m_PreviewAction;
        private ISession m_ProducerSession;
        /// <summary>
        /// Selected part nodes captured in SetupSelection; the buttons reselect them, because
        /// SetupSelection clears the live selection.
        /// </summary>
        private IHierarchyNodeCollection m_SelectedNodes;
        private Hashtable m_OldMaterials;

        // Constants
        static readonly string HelpAnchor = "adjusting-the-material-settings-of-a-part";
        /// <summary>
        /// The highlight bar runs opposite to HighlightSize: size = 101 - bar value. Bar values
        /// 1..100 map to sizes 100..1, so a bar value of 50 gives a size of 51.
        /// </summary>
        static readonly double InverseHighlight = 101;

        /// <summary>
        /// Creates a material settings palette
        /// </summary>
        /// <param name="producerSession"> ISession </param>
        public MaterialSettingsPalette(ISession producerSession)
        {
            Precondition.ObjectNotNull(producerSession, "Producer Session");
            m_ProducerSession = producerSession;

            // The track bars exist only after InitializeComponent. Their handlers are attached
            // after SetupSelection, so loading a part's values into the bars does not start a
            // preview.
            InitializeComponent();

            // set up selection
            SetupSelection();

            //prepare the hide control
            m_HidePartCheckBox.InitializeControl(m_ProducerSession.Context, this.m_SelectedNodes);

            // Attach event handlers to track bars
            m_HighlghtTrackbar.ValueChanged += OnHighlghtValueChanged;
            m_SpecularTrackbar.ValueChanged += OnSpecularValueChanged;
            m_DiffuseTrackbar.ValueChanged += OnDiffuseValueChanged;
            m_AmbientTrackbar.ValueChanged += OnAmbientValueChanged;
        }

        /// <summary>
        /// Each bar handler updates its own value label, then reapplies all four bar values to
        /// every node.
        /// </summary>
        private void OnAmbientValueChanged(object sender, EventArgs e)
        {
            m_AmbientValue.Text = m_AmbientTrackbar.Value.ToString();
            ApplyMaterial();
        }

        private void OnDiffuseValueChanged(object sender, EventArgs e)
        {
            m_DiffuseValue.Text = m_DiffuseTrackbar.Value.ToString();
            ApplyMaterial();
        }

        private void OnSpecularValueChanged(object sender, EventArgs e)
        {
            m_SpecularValue.Text = m_SpecularTrackbar.Value.ToString();
            ApplyMaterial();
        }

        private void OnHighlghtValueChanged(object sender, EventArgs e)
        {
            m_HighlightValue.Text = m_HighlghtTrackbar.Value.ToString();
            ApplyMaterial();
        }

        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            // The preview action is null until a bar moves. Clearing it stops OnFormClosing, which
            // Close raises, from cancelling a second time.
            if (m_PreviewAction != null)
            {
                m_PreviewAction.CancelPreview();
                m_PreviewAction = null;
            }

            // reselect the previously selected nodes
            m_ProducerSession.Context.SelectionController.BeginSelectionUpdate();
            // The Begin/End pair groups the reselection of all captured nodes into one selection
            // update.
            m_SelectedNodes.Apply(NodeModifier.Modifier.SelectNodes);
            m_ProducerSession.Context.SelectionController.EndSelectionUpdate();

            Close();
        }

        private void OnOKButtonClick(object sender, EventArgs e)
        {
            if (m_PreviewAction != null)
            {
                m_PreviewAction.Commit();
                m_ProducerSession.UndoRedoStack.Push(m_PreviewAction);
                // The field is nulled before Close, so OnFormClosing does not cancel the preview
                // that was just committed and pushed.
                m_PreviewAction = null;
                EventHubController.Instance[m_ProducerSession.Context.EventHubKey].Events[typeof(ContextModified)].Invoke(this,
                    new ContextModified.Arguments(new ContextModified.Arguments.Values(m_ProducerSession.Context, true)));
            }

            // Closed first: under Mono the window's menus are off while the dialog shows, and the
            // file commands the reselection refreshes would stay off.
            Close();

            // reselect the previously selected nodes
            m_ProducerSession.Context.SelectionController.BeginSelectionUpdate();
            m_SelectedNodes.Apply(NodeModifier.Modifier.SelectNodes);
            m_ProducerSession.Context.SelectionController.EndSelectionUpdate();
        }

        /// <summary>
        /// This handler also runs when the window is closed from its title bar, so an uncommitted
        /// preview is cancelled there too.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_PreviewAction != null)
            {
                m_PreviewAction.CancelPreview();
                m_PreviewAction = null;
            }

            m_HidePartCheckBox.Dispose();
        }

        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
        }

        private void ApplyMaterial()
        {
            // Keyed by node ID, so a repeated ID would make Add throw. An empty selection yields
            // an empty map that is still previewed.
            Dictionary<string, IVPCMaterial> materials = new Dictionary<string, IVPCMaterial>();

            foreach (IHierarchyNode val in m_SelectedNodes.Values)
            {
                // Ambient, diffuse and specular are bar value / 100, so a specular bar at 40 gives
                // 0.4. Highlight is 101 - bar value.
                materials.Add(val.ID,
                   m_ProducerSession.Context.N3DFactory.PrimitivesFactory.CreateVPCMaterial(
                   m_AmbientTrackbar.Value * 0.01,
                   m_DiffuseTrackbar.Value * 0.01,
                   m_SpecularTrackbar.Value * 0.01,
                   (InverseHighlight - m_HighlghtTrackbar.Value)));
            }


            // The action is built once from the first map, and later moves only call Preview with
            // a new map, so one undo entry covers every move.
            if (m_PreviewAction == null)
            {
                m_PreviewAction = new SetNodeMaterialsAction(materials, m_ProducerSession.Context);
            }

            m_PreviewAction.Preview(materials);
        }

        private void SetUpTrackbar(IHierarchyPartNode node)
        {
            // Fractions are scaled by 100 and rounded by Convert.ToInt32 to even on a tie: diffuse
            // 0.9 gives 90, and HighlightSize 51 gives 50. A result outside 1..100 makes the
            // TrackBar setter throw.
            IVPCMaterial scratchMaterial = node.Part.Material;

            m_AmbientTrackbar.Value = Convert.ToInt32((scratchMaterial.Ambient) * 100);
            m_AmbientValue.Text = m_AmbientTrackbar.Value.ToString();

            m_DiffuseTrackbar.Value = Convert.ToInt32((scratchMaterial.Diffuse) * 100);
            m_DiffuseValue.Text = m_DiffuseTrackbar.Value.ToString();

            m_SpecularTrackbar.Value = Convert.ToInt32((scratchMaterial.Specular) * 100);
            m_SpecularValue.Text = m_SpecularTrackbar.Value.ToString();

            m_HighlghtTrackbar.Value = Convert.ToInt32(InverseHighlight - scratchMaterial.HighlightSize);
            m_HighlightValue.Text = m_HighlghtTrackbar.Value.ToString();
        }

        private void SetupSelection()
        {
            // The combined selector collects nodes that are both part nodes and selected.
            m_SelectedNodes =
               m_ProducerSession.Context.HierarchyRoot.Collect(
                  NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes);

            m_OldMaterials = new Hashtable();
            // store the old materials
            foreach (IHierarchyPartNode val in m_SelectedNodes.Values)
            {
                // Hashtable.Add throws if the same node object is added twice.
                m_OldMaterials.Add(val, val.Part.Material);
            }

            // if only one item is selected set the trackbar
            if (m_SelectedNodes.Count == 1)
            {
                IHierarchyPartNode scratchNode = null;

                // The loop only fetches the single value from the collection and stops.
                foreach (IHierarchyPartNode node in m_SelectedNodes.Values)
                {
                    scratchNode = node;
                    break;
                }

                SetUpTrackbar(scratchNode);
            }

            // The selection is cleared only after it has been captured in m_SelectedNodes.
            m_ProducerSession.Context.SelectionController.DeselectAll();
        }
    }
}
