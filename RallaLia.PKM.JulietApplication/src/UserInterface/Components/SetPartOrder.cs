/*
 * Lets the user pick a loading order for a knowledge object's model parts and shows the result.
 * The constructor builds the dialog's own PartsOrderCollection from the context's parts order,
 * keeping only parts the knowledge object lists as available, and collects the hierarchy's part
 * nodes so that part ids can be turned into names. PopulatePartOrder lists those names in the
 * collection's order. Each sort button re-sorts the collection, refreshes the list, records the
 * scheme in SortOrder and enables OK, so the caller reads SortOrder after the dialog closes.
 */
#region

using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.ModelManagement;

using RallaLia.PKM.Events;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

#endregion

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	/// <summary>
	/// Dialog for user to review and change the order in which model parts
	/// are loaded in a knowledge object.
	/// </summary>
	public class SetPartOrder : System.Windows.Forms.Form
	{
        #region Constructor and Properties

        /// <summary>
        /// Create an instance of a SetPartOrder dialog.
        /// </summary>
        /// <param name="knowledgeObjectContext">
        /// Current knowledge object context from which the dialog will extract the parts and part
        /// order.
        /// </param>
        /// <param name="eventHubKey">Event hub key to sign up for events delegated to the hub.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown if knowledge object context and/or event hub key is null.
        /// </exception>
        public SetPartOrder(KnowledgeObjectContext knowledgeObjectContext, object eventHubKey)
		{
            // Both arguments are checked before the context is dereferenced below.
            Precondition.ArgumentNotNull(knowledgeObjectContext, "knowledgeObjectContext");
            Precondition.ArgumentNotNull(eventHubKey, "event hub key.");

		    // The dialog fills its own collection rather than showing the knowledge object's
		    // PartsOrder directly, so later sorting reorders only this collection.
		    m_PartsOrderCollection = new PartsOrderCollection();
            m_HierarchyPartsCollection = knowledgeObjectContext.HierarchyRoot.Collect(
                NodeCollector.Selector.PartNodes);

		    // Descriptors whose PartId is not in AvailableParts are dropped, so they are neither
		    // listed nor sorted.
		    foreach (PartOrderDescriptor pod in knowledgeObjectContext.KnowledgeObject.PartsOrder.Values)
            {
                if (knowledgeObjectContext.KnowledgeObject.AvailableParts.Contains(pod.PartId))
                {
                    m_PartsOrderCollection.Add(pod);
                }
            }
            
            m_EventHubKey = eventHubKey;

            // InitializeComponent must come before PopulatePartOrder, because the list box it
            // fills is only created there.
            InitializeComponent();

			PopulatePartOrder();
		}

        /// <summary>
        /// The ordered sorting scheme to re-order part loading.
        /// </summary>
        public PartSortOrder SortOrder
        {
            get
            {
                // Until a sort button is clicked this is the default value of PartSortOrder; after
                // that it is the last scheme applied.
                return m_SortOrder;
            }
        }
        #endregion

		#region Disposal of resources
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.Button m_CancelButton;
		private System.Windows.Forms.Button m_HelpButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label m_CurrentOrderLabel;
		private System.Windows.Forms.ListBox m_CurrentPartList;
		private System.Windows.Forms.Label m_CurrentPartLoadingOrderLabel;
		private System.Windows.Forms.Button m_DefaultSortButton;
		private System.Windows.Forms.Button m_LargestToSmallestButton;
		private System.Windows.Forms.Button m_SmallestToLargestButton;
        private System.Windows.Forms.Label m_SplitterLabel;
        private PartsOrderCollection m_PartsOrderCollection = null;
        private IHierarchyNodeCollection m_HierarchyPartsCollection = null;
		private object m_EventHubKey;
		/// <summary>
		/// Passed to the help manager to open the topic for this dialog.
		/// </summary>
		private const string HelpAnchor = "specifying-part-loading-order";
		private PartSortOrder m_SortOrder;

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetPartOrder));
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_HelpButton = new System.Windows.Forms.Button();
            this.m_CurrentOrderLabel = new System.Windows.Forms.Label();
            this.m_CurrentPartList = new System.Windows.Forms.ListBox();
            this.m_CurrentPartLoadingOrderLabel = new System.Windows.Forms.Label();
            this.m_DefaultSortButton = new System.Windows.Forms.Button();
            this.m_LargestToSmallestButton = new System.Windows.Forms.Button();
            this.m_SmallestToLargestButton = new System.Windows.Forms.Button();
            this.m_SplitterLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            // 
            // m_CancelButton
            // 
            resources.ApplyResources(this.m_CancelButton, "m_CancelButton");
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Name = "m_CancelButton";
            // 
            // m_HelpButton
            // 
            resources.ApplyResources(this.m_HelpButton, "m_HelpButton");
            this.m_HelpButton.Name = "m_HelpButton";
            this.m_HelpButton.Click += new System.EventHandler(this.m_HelpButton_Click);
            // 
            // m_CurrentOrderLabel
            // 
            resources.ApplyResources(this.m_CurrentOrderLabel, "m_CurrentOrderLabel");
            this.m_CurrentOrderLabel.Name = "m_CurrentOrderLabel";
            // 
            // m_CurrentPartList
            // 
            this.m_CurrentPartList.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.m_CurrentPartList, "m_CurrentPartList");
            this.m_CurrentPartList.Name = "m_CurrentPartList";
            this.m_CurrentPartList.SelectionMode = System.Windows.Forms.SelectionMode.None;
            // 
            // m_CurrentPartLoadingOrderLabel
            // 
            resources.ApplyResources(this.m_CurrentPartLoadingOrderLabel, "m_CurrentPartLoadingOrderLabel");
            this.m_CurrentPartLoadingOrderLabel.Name = "m_CurrentPartLoadingOrderLabel";
            // 
            // m_DefaultSortButton
            // 
            resources.ApplyResources(this.m_DefaultSortButton, "m_DefaultSortButton");
            this.m_DefaultSortButton.Name = "m_DefaultSortButton";
            this.m_DefaultSortButton.Click += new System.EventHandler(this.m_DefaultSortButton_Click);
            // 
            // m_LargestToSmallestButton
            // 
            resources.ApplyResources(this.m_LargestToSmallestButton, "m_LargestToSmallestButton");
            this.m_LargestToSmallestButton.Name = "m_LargestToSmallestButton";
            this.m_LargestToSmallestButton.Click += new System.EventHandler(this.m_LargestToSmallestButton_Click);
            // 
            // m_SmallestToLargestButton
            // 
            resources.ApplyResources(this.m_SmallestToLargestButton, "m_SmallestToLargestButton");
            this.m_SmallestToLargestButton.Name = "m_SmallestToLargestButton";
            this.m_SmallestToLargestButton.Click += new System.EventHandler(this.m_SmallestToLargestButton_Click);
            // 
            // m_SplitterLabel
            // 
            this.m_SplitterLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_SplitterLabel.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.m_SplitterLabel, "m_SplitterLabel");
            this.m_SplitterLabel.Name = "m_SplitterLabel";
            // 
            // SetPartOrder
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.m_CancelButton;
            this.Controls.Add(this.m_SplitterLabel);
            this.Controls.Add(this.m_SmallestToLargestButton);
            this.Controls.Add(this.m_LargestToSmallestButton);
            this.Controls.Add(this.m_DefaultSortButton);
            this.Controls.Add(this.m_CurrentPartLoadingOrderLabel);
            this.Controls.Add(this.m_CurrentPartList);
            this.Controls.Add(this.m_CurrentOrderLabel);
            this.Controls.Add(this.m_HelpButton);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OKButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetPartOrder";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);

		}
		#endregion

		private void m_HelpButton_Click(object sender, System.EventArgs e)
		{
			HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
		}

		private void m_DefaultSortButton_Click(object sender, System.EventArgs e)
		{
			SortCollection(PartSortOrder.AsAdded);
			// Every sort handler enables OK after sorting, so the user can accept the new order.
			m_OKButton.Enabled = true;
		}

		private void m_LargestToSmallestButton_Click(object sender, System.EventArgs e)
		{
			SortCollection(PartSortOrder.Large);
			m_OKButton.Enabled = true;
		}

		private void m_SmallestToLargestButton_Click(object sender, System.EventArgs e)
		{
			SortCollection(PartSortOrder.Small);
			m_OKButton.Enabled = true;
		}

		/// <summary>
		/// Populates ListBox m_CurrentPartList based on the sorting criteria.
		/// </summary>
		private void PopulatePartOrder()
		{
            ArrayList partListNames = new ArrayList();
            string partName;
		    
			// Names are added in the collection's enumeration order, so the list box mirrors the
			// current sort.
			foreach(PartOrderDescriptor pod in m_PartsOrderCollection.Values)
			{
                // Each name is looked up by part id among the part nodes collected from the
                // hierarchy in the constructor.
                partName = m_HierarchyPartsCollection.GetPart(pod.PartId).Name;
			    partListNames.Add(partName);
			}

			// Clearing first makes a repeated sort replace the list instead of appending a second
			// copy of the names.
			m_CurrentPartList.Items.Clear(); 
			m_CurrentPartList.Items.AddRange(partListNames.ToArray());
		}

		/// <summary>
		/// Sorts the current parts collection.
		/// </summary>
		/// <param name="sortOrder">A sorting scheme to re-order the parts.</param>
		private void SortCollection(PartSortOrder sortOrder)
		{
            // The collection is sorted in place and the list is then rebuilt from it, so the list
            // box always shows the order that OK would accept.
            m_PartsOrderCollection.Sort(sortOrder);
			PopulatePartOrder();
			// The scheme is recorded only after the sort and refresh, so SortOrder names the order
			// shown in the list.
			m_SortOrder = sortOrder;
		}
	}
}
