/*
 * Records an ungroup of hierarchy branches so it can be reverted and reapplied. OnBefore takes the
 * branch collection from the first action parameter and wraps it, with the current knowledge
 * object context, in an UndoableCommand. Undo regroups the recorded branches that still exist
 * among the non-root branches, are not DescendantNodesLocked and hold at least one part node; Redo
 * ungroups the recorded branches that still exist and are DescendantNodesLocked. Both act through
 * the HierarchyDataManager of the configuration that is active when they run.
 */
using System ;

using RallaLia.PKM.Diagnostics ;
using RallaLia.PKM.Framework.UndoRedo ;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement ;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using RallaLia.Extensibility.KnowledgeObject ;

namespace RallaLia.PKM.UndoRedo
{
    public class UngroupBranchAction : BaseAction
    {
        public override IUndoRedoOperation OnBefore( object    sender, 
                                                    EventArgs arguments )
        {
            Precondition.Check( arguments != null ,
                                "LockAction.OnBefore: event arguments cannot be null." ) ;

            // The cast throws if the arguments are not UndoableActionArgs.
            m_KnowledgeObjectContext = ( ( UndoableActionArgs ) arguments ).CurrentKnowledgeObjectContext ;
            object [] objParam = ( ( UndoableActionArgs ) arguments ).Param ;
			// The as cast yields null when the first parameter is not a HierarchyNodeCollection,
			// which the command's constructor rejects; an empty Param array makes GetValue(0)
			// throw.
			IUndoRedoOperation undoableCommand = new UndoableCommand(
                m_KnowledgeObjectContext, objParam.GetValue( 0 ) as HierarchyNodeCollection ) ;
            
            // Valid always returns true for this command, so it is returned whenever construction
            // succeeds.
            if ( undoableCommand.Valid ) {
                return undoableCommand ;
            }

            return null ;
        }

        public class UndoableCommand: BaseUndoableInteraction
        {
            /// <summary>
            /// The initial empty collection is always replaced by the constructor argument.
            /// </summary>
            HierarchyNodeCollection m_BranchesUngrouped = new HierarchyNodeCollection() ;

            public UndoableCommand( IKnowledgeObjectContext  currentContext,
                                   HierarchyNodeCollection  branchesUngrouped)
                : base( currentContext )
            {
                Precondition.Check( branchesUngrouped != null ,
                    "UngroupBranchAction.UndoableCommand: ungrouped branch is invalid." ) ;
                m_BranchesUngrouped = branchesUngrouped ;
            }

            public override void Undo()
            {
                Precondition.Check( m_BranchesUngrouped != null ,
                    "UngroupBranchAction.Undo: invalid branch undo node." ) ;

                //Get branches that exist in the document.

                IHierarchyNodeCollection fullBranches = m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.
                    HierarchyRoot.Collect( !NodeCollector.Selector.Root & NodeCollector.Selector.BranchNodes ) ;

                IHierarchyNodeCollection branchesToUngroup = new HierarchyNodeCollection( ) ;

                // The stored branch objects are checked by ID against a fresh collection from the
                // current hierarchy, so branches removed since the ungroup are skipped.
                foreach( HierarchyBranchNode branchNode in m_BranchesUngrouped.Values ) {

                    // A recorded branch that has lost all its part nodes since the ungroup is not
                    // regrouped, nor is one whose descendants are locked.
                    if( fullBranches.Contains( branchNode.ID ) &&
                        //The branch has parts and the branch is not locked.
                        !branchNode.DescendantNodesLocked && 
                        branchNode.Collect( NodeCollector.Selector.PartNodes ).Count > 0) {

                        branchesToUngroup.Add( branchNode ) ;
                    }
                }

                // The whole filtered set goes in a single call, even when it is empty.
                m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.GroupBranches( 
                    branchesToUngroup, false, true ) ;
            }

            public override void Redo()
            {
                Precondition.Check( m_BranchesUngrouped != null ,
                    "UngroupBranchAction.Redo: invalid branch undo node." ) ;


                //Get branches that exist in the document.

                IHierarchyNodeCollection fullBranches = m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.
                    HierarchyRoot.Collect( !NodeCollector.Selector.Root & NodeCollector.Selector.BranchNodes ) ;

                IHierarchyNodeCollection ungroupedBranches = new HierarchyNodeCollection( ) ;

                foreach( HierarchyBranchNode branchNode in m_BranchesUngrouped.Values ) {

                    // Unlike Undo, the filter is existence plus DescendantNodesLocked, with no
                    // part count check.
                    if( fullBranches.Contains( branchNode.ID ) &&
                        //The branch is locked.
                        branchNode.DescendantNodesLocked ) {

                        ungroupedBranches.Add( branchNode ) ;
                    }
                }

                m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.UngroupBranches( 
                    ungroupedBranches, false, true ) ;

            }

            public override string Description
            {
                get
                {
                    return "Unlock  Assemblies" ;
                }
            }

            public override bool Valid
            {
                get
                {
                    return true;
                }
            }

            public override string StackID
            {
                get
                {
                    // The context ID serves as the stack ID, the same key the controller uses when
                    // pushing this command.
                    return m_KnowledgeObjectContext.ID ;
                }
            }

        }
    }
}
