using System;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.Extensibility.Producer.Tasks;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;

using RallaLia.PKM.Diagnostics;
using PKMTasks = RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;

using HierarchyTaskLinkingRes = RallaLia.PKM.HierarchyTaskLinking.Properties.Resources;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties
{
    /// <summary>
    /// Assembly project step action properties tab page
    /// </summary>
    public class ProceedOnFailActionProperties : ActionPropertiesBase
    {
        #region Private Constants

        // The default order place of the property tab page
        // within the property tab pages owned by an assembly step
        private static readonly int OrderValue = 500;

        #endregion Private Constants

        #region Private Member Variables

        // Action value
        private PKMTasks.ProceedOnFailAction m_Action;

        // Required designer variable
        private System.ComponentModel.IContainer components = null;

        // Description label
        private System.Windows.Forms.Label label1;

        #endregion Private Member Variables

        #region Constructors

        /// <summary>
        /// A parameterless constructor.
        /// </summary>
        public ProceedOnFailActionProperties()
        {
            // Initialize the contained component and populate
            // the icon image list
            InitializeComponent();
            // The image list must be filled before Icon is read, since Icon checks that it holds
            // at least one image and always returns the first one.
            PopulateImageLists();

            #region Set Up Action Type And Order Value

            // Set the action type and order value
            m_ActionType = "Proceed on fail";
            // m_OrderValue sets where this page sorts among the step's property pages; 500 is this
            // page's default place.
            m_OrderValue = OrderValue;

            #endregion Set Up Action Type And Order Value
        }

        #endregion Constructors

        #region ActionPropertiesBase Interface Implementation

        /// <summary>
        /// The TaskAction so associated with the tab page
        /// </summary>
        /// <value>The TaskAction for the tab page</value>
        public override ITaskAction Action
        {
            get
            {
                // Returns null when the assigned action was not a ProceedOnFailAction, because the
                // setter stores it with an "as" cast.
                return m_Action;
            }

            set
            {
                // Store the action value
                m_Action = value as PKMTasks.ProceedOnFailAction;
            }
        }

        /// <summary>
        /// Icon to be shown in tree views representing this tab page. The
        /// recommended size of this icon is 16 x 16 pixels.
        /// Note: this may return null.
        /// </summary>
        /// <value>The Icon for the tab page</value>
        public override Image Icon
        {
            get
            {
                // We should have at least one icon defined
                Precondition.Check(IconImageList.Images.Count > 0, "Icon missing");

                // Return the appropriate icon for the action type
                return IconImageList.Images[0];
            }
        }

        /// <summary>
        /// Returns a new ITaskAction of the type added by this tab page to
        /// the action collection of a step
        /// </summary>
        /// <value>A new ITaskAction of the type added by this tab page</value>
        public override ITaskAction NewActionInstance
        {
            get
            {
                // Each read builds a fresh action bound to the current step; callers that need one
                // instance must keep the result.
                return new PKMTasks.ProceedOnFailAction(m_Step);
            }
        }

        /// <summary>
        /// Indicates if a specified Action is supported by this tab page with
        /// respect to a task step and action sequence.
        /// </summary>
        /// <param name="step">
        /// The task step
        /// </param>
        /// <param name="actionSequence">
        /// The action sequence
        /// </param>
        /// <returns>True if the action is of a type that this tab page can handle</returns>
        public override bool ValidateAction(ITaskStep step, ActionSequence actionSequence)
        {
            // We can only perform this action to the OnFail action sequence
            return (actionSequence == ActionSequence.OnFail);
        }

        #endregion ActionPropertiesBase Interface Implementation

        #region Private Helper Methods

        /// <summary>
        /// Initialize the icon image list.
        /// </summary>
        private void PopulateImageLists()
        {
            // Clear the icon image list
            IconImageList.Images.Clear();

            // Load the action icon image
            IconImageList.Images.Add(HierarchyTaskLinkingRes.GoToNextStep);
        }

        #endregion Private Helper Methods

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are released, and only when called from Dispose rather than
            // the finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(3, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(219, 156);
            this.label1.TabIndex = 0;
            this.label1.Text = "Proceed to the next step.";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ProceedOnFailActionProperties
            // 
            this.Controls.Add(this.label1);
            this.Name = "ProceedOnFailActionProperties";
            this.Size = new System.Drawing.Size(225, 250);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
