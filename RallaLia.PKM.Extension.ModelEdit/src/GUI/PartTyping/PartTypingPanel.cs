/*
 * Provides a docked panel with a part-typing tree and a Create Type button. The panel is disabled
 * until SetSession receives a non-null session, and it passes every session on to the tree,
 * including null. Creating a type first ends any label edit on the tree's top-level nodes.
 */
using System;
using System.Windows.Forms;

using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Extension.ModelEdit.GUI.PartTyping
{
    public partial class PartTypingPanel : UserControl
    {
        // Private Constants
        private static readonly string TitleText = "Part Types";

        #region Public properties
        


        /// <summary>
        /// Exposes the GuiControlImpl built by the designer, which wraps this panel with its
        /// docking location and parent panel name.
        /// </summary>
        public IGuiControl GuiControl
        {
            get
            {
                return m_GuiControl;
            }
        }


        #endregion

        #region Constructors

        public PartTypingPanel()
        {
            InitializeComponent();
            this.Text = TitleText;
            this.Enabled = false;
        }
        #endregion

        public void SetSession(ISession producerSession)
        {
            if (producerSession == null)
            {
                this.Enabled = false;
            }
            else
            {
                this.Enabled = true;
            }

            m_PartTypingTree.SetSession(producerSession);
        }

        /// <summary>
        /// EndEdit(false) keeps the typed label instead of cancelling it. Only top-level nodes are
        /// checked.
        /// </summary>
        private void OnNewTypeButtonClicked(object sender, EventArgs e)
        {
            foreach (TreeNode node in m_PartTypingTree.Nodes)
            {
			    if (node.IsEditing)
			    {
				    node.EndEdit(false);
			    }
            }
            m_PartTypingTree.CreateNewType();
        }
    }
}
