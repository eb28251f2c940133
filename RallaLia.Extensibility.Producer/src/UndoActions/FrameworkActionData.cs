using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.Producer.UndoActions
{
    /// <summary>
    /// Describes the data that is needed for Undo and Redo.
    /// </summary>
    public sealed class FrameworkActionData
    {
        /// <summary>
        /// The context which we are undo redo'ing on.
        /// </summary>
        private IKnowledgeObjectContext m_Context;

        /// <summary>
        /// What kind of action are we concerned with here.
        /// </summary>
        private FrameworkActions m_ActionType;

        /// <summary>
        /// Parameters of the undo'ed/redo'ed action.
        /// </summary>
        private readonly object[] m_Parameters;

        /// <summary>
        /// Constructs an instance of the FrameworkActionData class.
        /// </summary>
        /// <param name="actionType">The action type.</param>
        /// <param name="context">The Knowledge Object context that the action is concerned with.</param>
        /// <param name="parameters">parameters of the action.</param>
        private FrameworkActionData(FrameworkActions actionType, IKnowledgeObjectContext context,
            params object[] parameters)
        {
            // The parameters array is stored as passed and not copied, so the caller must not
            // change it afterwards.
            m_Context = context;
            m_ActionType = actionType;
            m_Parameters = parameters;
        }

        /// <summary>
        /// Constructs an instance of the FrameworkActionData class.
        /// </summary>
        /// <param name="actionType">The action type.</param>
        /// <param name="context">The Knowledge Object context that the action is concerned with.</param>
        private FrameworkActionData(FrameworkActions actionType, IKnowledgeObjectContext context)
        {
            m_Context = context;
            m_ActionType = actionType;
            // Context-only actions get an empty array, so Parameters is never null.
            m_Parameters = new object[0];
        }

        #region READONLY PROPERTIES

        /// <summary>
        /// The type of the recorded action.
        /// </summary>
        public FrameworkActions ActionType { get { return m_ActionType; } }

        /// <summary>
        /// The context of the current state.
        /// </summary>
        public IKnowledgeObjectContext Context { get { return m_Context; } }

        /// <summary>
        /// The parameters
        /// </summary>
        public ReadOnlyCollection<object> Parameters { get { return Array.AsReadOnly(m_Parameters); } }

        #endregion

        #region Helper Methods

        /// <summary>
        /// To set the data for Attach All.
        /// </summary>
        /// <param name="context">current context</param>
        /// <returns></returns>
        public static FrameworkActionData FillAttachAllData(IKnowledgeObjectContext context)
        {
            // Attach All carries no parameters; only the context is recorded.
            return FillContextOnlyData(context, FrameworkActions.AttachAll);
        }

        /// <summary>
        /// To set the data for Attach part selected.
        /// </summary>
        /// <param name="context">current context</param>
        /// <returns></returns>
        public static FrameworkActionData FillAttachPartSelectionData(IKnowledgeObjectContext context)
        {
            return FillContextOnlyData(context, FrameworkActions.AttachPartSelection);
        }

        /// <summary>
        /// Fills in the proper data for change anchor.
        /// </summary>
        /// <param name="context">The KO context that the action refers to.</param>
        /// <param name="oldAnchor">The old anchor node.</param>
        /// <param name="newAnchor">The new anchor node</param>
        /// <returns></returns>
        public static FrameworkActionData FillChangeAnchorData(IKnowledgeObjectContext context,
            IHierarchyNode oldAnchor, IHierarchyNode newAnchor)
        {
            // Parameters are stored as [oldAnchor, newAnchor], in that order.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (newAnchor == null)
            {
                throw new ArgumentNullException("newAnchor");
            }
            if (oldAnchor == null)
            {
                throw new ArgumentNullException("oldAnchor");
            }
            // An undo handler reads Parameters[0] as the old anchor and Parameters[1] as the new
            // one.
            return new FrameworkActionData(FrameworkActions.ChangeAnchor, context, oldAnchor, newAnchor);
        }

        /// <summary>
        /// Fills in the proper data for change state.
        /// </summary>
        /// <param name="context">The KO context that the action refers to.</param>
        /// <param name="oldState">The old state.</param>
        /// <param name="newState">The new state</param>
        /// <returns></returns>
        public static FrameworkActionData FillChangeStateData(IKnowledgeObjectContext context,
            KnowledgeObjectContextState oldState, KnowledgeObjectContextState newState)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // The states are enum-like values boxed into the array as [oldState, newState]; they
            // are not checked for null.
            return new FrameworkActionData(FrameworkActions.ChangeState, context, oldState, newState);
        }

        /// <summary>
        /// Fills in the proper data for DeleteBranches.
        /// </summary>
        /// <param name="context">The KO context that the action refers to.</param>
        /// <param name="deletedBranches"> The collection of deleted hierarchy nodes before delete branch action.</param>
        /// <returns></returns>
        public static FrameworkActionData FillDeleteBranchesData(IKnowledgeObjectContext context,
            IHierarchyNodeCollection deletedBranches)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (deletedBranches == null)
            {
                throw new ArgumentNullException("deletedBranches");
            }
            // Parameters hold a single entry, the collection of deleted branches.
            return new FrameworkActionData(FrameworkActions.DeleteBranches, context, deletedBranches);
        }

        /// <summary>
        /// Fills in the proper data for DeletePart.
        /// </summary>
        /// <param name="context">The KO context that the action refers to.</param>
        /// <param name="deletedParts"> The collection of deleted hierarchy nodes before delete part action.</param>
        /// <returns></returns>
        public static FrameworkActionData FillBeforeDeletePartData(IKnowledgeObjectContext context,
            IHierarchyNodeCollection deletedParts)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (deletedParts == null)
            {
                throw new ArgumentNullException("deletedParts");
            }
            // The before-delete record uses the same action type as FillAfterDeletePartData; only
            // the meaning of Parameters[0] differs, so the caller must know which of the two it
            // holds.
            return new FrameworkActionData(FrameworkActions.DeletePart, context, deletedParts);
        }

        /// <summary>
        /// Fill FrameworkActionData after delete part action.
        /// </summary>
        /// <param name="context">current context</param>
        /// <param name="ungroupedNodes">hierarchy nodes ungroupod by delete part action.</param>
        /// <returns></returns>
        public static FrameworkActionData FillAfterDeletePartData(IKnowledgeObjectContext context,
            IHierarchyNodeCollection ungroupedNodes)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (ungroupedNodes == null)
            {
                throw new ArgumentNullException("ungroupedNodes");
            }
            // Shares DeletePart with the before-delete record, and here Parameters[0] holds the
            // ungrouped nodes.
            return new FrameworkActionData(FrameworkActions.DeletePart, context, ungroupedNodes);
        }

        /// <summary>
        /// Fills in the proper data for GroupBranches.
        /// </summary>
        /// <param name="context">The KO context that the action refers to.</param>
        /// <param name="branchesGrouped"> The collection of hierarchy nodes that are grouped together.</param>
        /// <returns></returns>
        public static FrameworkActionData FillGroupBranchesData(IKnowledgeObjectContext context,
            IHierarchyNodeCollection branchesGrouped)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (branchesGrouped == null)
            {
                throw new ArgumentNullException("branchesGrouped");
            }
            return new FrameworkActionData(FrameworkActions.GroupBranch, context, branchesGrouped);
        }

        /// <summary>
        /// Fills in the ProperData for Manipulate.
        /// </summary>
        /// <param name="context">The KO context that the action refers to.</param>
        /// <returns>The filled in data.</returns>
        public static FrameworkActionData FillManipulateData(IKnowledgeObjectContext context)
        {
            // Manipulate carries no parameters; only the context is recorded.
            return FillContextOnlyData(context, FrameworkActions.Manipulate);
        }

        /// <summary>
        /// Fills in the proper data for ManipulateCamera.
        /// </summary>
        /// <param name="context">The KO context that the action refers to.</param>
        /// <param name="cameraTransform">The new camera transform.</param>
        /// <returns></returns>
        public static FrameworkActionData FillManipulateCameraData(IKnowledgeObjectContext context,
            IMatrix4x4 cameraTransform)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (cameraTransform == null)
            {
                throw new ArgumentNullException("cameraTransform");
            }
            // Parameters hold only the new camera transform.
            return new FrameworkActionData(FrameworkActions.ManipulateCamera, context, cameraTransform);
        }

        /// <summary>
        /// Fill in the data before MoveHierarchyNodes action.
        /// </summary>
        /// <param name="context">current context</param>
        /// <param name="movingNodes">the hierarchy nodes to be moved</param>
        /// <param name="destinationPart">destination part of movement</param>
        /// <returns></returns>
        public static FrameworkActionData FillBeforeMoveHierarchyNodesData(IKnowledgeObjectContext context,
            IHierarchyNodeCollection movingNodes, IHierarchyPartNode destinationPart)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (movingNodes == null)
            {
                throw new ArgumentNullException("movingNodes");
            }
            if (destinationPart == null)
            {
                throw new ArgumentNullException("destinationPart");
            }
            // Parameters are [movingNodes, destinationPart]; the after-move record of the same
            // action type has only one entry, which sets the two apart.
            return new FrameworkActionData(FrameworkActions.MoveHierarchyNodes, context, movingNodes, destinationPart);
        }

        /// <summary>
        /// Fills the proper data for MoveHierarchy.
        /// </summary>
        /// <param name="context">The KO context that the action refers to.</param>
        /// <param name="ungrouedNodes">The nodes ungrouped after moving.</param>
        /// <returns></returns>
        public static FrameworkActionData FillAfterMoveHierarchyNodesData(IKnowledgeObjectContext context,
            IHierarchyNodeCollection ungrouedNodes)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // The exception names "ungroupedNodes" while the parameter is spelled differently.
            if (ungrouedNodes == null)
            {
                throw new ArgumentNullException("ungroupedNodes");
            }
            // One entry, the ungrouped nodes, under the same MoveHierarchyNodes type as the
            // before-move record.
            return new FrameworkActionData(FrameworkActions.MoveHierarchyNodes, context, ungrouedNodes);
        }

        /// <summary>
        /// Fills in th eproper data for Rotate.
        /// </summary>
        /// <param name="context">The KO context that the action refers to.</param>
        /// <param name="cameraTransform">The new camera transform.</param>
        /// <returns></returns>
        public static FrameworkActionData FillRotateData(IKnowledgeObjectContext context, IMatrix4x4 cameraTransform)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (cameraTransform == null)
            {
                throw new ArgumentNullException("cameraTransform");
            }
            // Recorded as the Rotate type, and Parameters hold only the camera transform.
            return new FrameworkActionData(FrameworkActions.Rotate, context, cameraTransform);
        }

        /// <summary>
        /// Fills in the proper data for Scale.
        /// </summary>
        /// <param name="context">The KO context that the action refers to.</param>
        /// <param name="scaleFraction">The current scale fraction</param>
        /// <param name="screenCentre">The current screen centre.</param>
        /// <returns></returns>
        public static FrameworkActionData FillScaleData(IKnowledgeObjectContext context, double scaleFraction,
            Point screenCentre)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // Parameters are [scaleFraction, screenCentre]; both are value types and are boxed.
            // For example, a fraction of 1.5 about the point (400, 300) is stored as {1.5, (400,
            // 300)}.
            return new FrameworkActionData(FrameworkActions.Scale, context, scaleFraction, screenCentre);
        }

        /// <summary>
        /// Fills in the proper data for Select.
        /// </summary>
        /// <param name="context">The KO context that the action refers to.</param>
        /// <returns></returns>
        public static FrameworkActionData FillSelectData(IKnowledgeObjectContext context)
        {
            return FillContextOnlyData(context, FrameworkActions.Select);
        }

        /// <summary>
        /// Fills in the proper data for SetCalloutVisibility.
        /// </summary>
        /// <param name="context">The context of the action.</param>
        /// <param name="callouts">The callouts.</param>
        /// <param name="visible">The visibility action.</param>
        /// <returns></returns>
        public static FrameworkActionData FillSetCalloutVisibleData(IKnowledgeObjectContext context,
            ICalloutCollection callouts, bool visible)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (callouts == null)
            {
                throw new ArgumentNullException("callouts");
            }
            // Parameters are [callouts, visible], with the flag boxed as a bool.
            return new FrameworkActionData(FrameworkActions.SetVisibilityOfCallouts, context, callouts, visible);
        }

        /// <summary>
        /// Fills in the proper data for SetNodeVisibile.
        /// </summary>
        /// <param name="context">The KnowledgeObject context that the action refers to.</param>
        /// <param name="nodesCollection">The collection of nodes that are being acted upon.</param>
        /// <param name="visible">The visibility action.</param>
        /// <returns></returns>
        public static FrameworkActionData FillSetNodesVisibleData(IKnowledgeObjectContext context,
            System.Collections.ICollection nodesCollection, bool visible)
        {
            // Takes any ICollection, not only hierarchy nodes.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (nodesCollection == null)
            {
                throw new ArgumentNullException("nodesCollection");
            }
            // Parameters are [nodesCollection, visible].
            return new FrameworkActionData(FrameworkActions.SetVisibilityOfNodes, context, nodesCollection, visible);
        }

        /// <summary>
        /// Fills in the proper data for UngroupBranches.
        /// </summary>
        /// <param name="context">The KO context that the action refers to.</param>
        /// <param name="brnachesUngrouped">The collection of branches ungrouped.</param>
        /// <returns></returns>
        public static FrameworkActionData FillUngroupBranchData(IKnowledgeObjectContext context,
            IHierarchyNodeCollection brnachesUngrouped)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (brnachesUngrouped == null)
            {
                // The exception names "branchesUngrouped", which differs from how the parameter is
                // spelled.
                throw new ArgumentNullException("branchesUngrouped");
            }
            return new FrameworkActionData(FrameworkActions.UngroupBranch, context, brnachesUngrouped);
        }

        /// <summary>
        /// Fills in the proper data for context only actions.
        /// </summary>
        /// <param name="context">The KO context that the action refers to.</param>
        /// <param name="type">The type of the action.</param>
        /// <returns></returns>
        private static FrameworkActionData FillContextOnlyData(IKnowledgeObjectContext context, FrameworkActions type)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            return new FrameworkActionData(type, context);
        }
        #endregion
    }
}
