using System;
using System.Collections;
using System.Runtime.InteropServices;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Mobilizer.API.Callout;
using RallaLia.PKM.Mobilizer.API.Link;
using RallaLia.PKM.Mobilizer.Parts;
using Part = RallaLia.PKM.Mobilizer.Parts.Part;


using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.N3DServices;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Mobilizer.API.Hierarchy
{
    /// <summary>
    /// Class defining a hierarchy node.
    /// </summary>
    [ System.Runtime.InteropServices.ClassInterface (System.Runtime.InteropServices.ClassInterfaceType.None),
    System.Runtime.InteropServices.Guid("23EE0BA0-A49A-41d1-8F2A-9CAD216F868B")]
    public class HierarchyNodeProperties : IHierarchyNodeProperties, IDisposable
    {
        #region Delegates

        /// <summary>
        /// Delegate defining signature for node transform changed event.
        /// </summary>
        public delegate void NodeTransformChangedDelegate(object sender, NodeTransformChangedEventArguments nodeTransformChangedEventArguments);

        /// <summary>
        /// Delegate defining signature for node visibility changed event.
        /// </summary>
        public delegate void NodeVisibilityChangedDelegate(object sender, NodeVisibilityChangedEventArguments nodeVisibilityChangedEventArguments);

        /// <summary>
        /// Delegate defining signature for node highlight changed event.
        /// </summary>
        public delegate void NodeHighlightChangedDelegate(object sender, NodeHighlightChangedEventArguments nodeHighlightChangedEventArguments);

        #endregion // Delegates

        #region Events

        /// <summary>
        /// Event to be fired when node's transform is changed.
        /// </summary>
        public event NodeTransformChangedDelegate NodeTransformChanged;


        /// <summary>
        /// Event to be fired when node's visibility is changed.
        /// </summary>
        public event NodeVisibilityChangedDelegate NodeVisibilityChanged;


        /// <summary>
        /// Event to be fired when node's highlight is changed.
        /// </summary>
        public event NodeHighlightChangedDelegate NodeHighlightChanged;

        #endregion // Events

        #region Properties

        /// <summary>
        /// Gets node's Id.
        /// </summary>
        public string ID
        {
            get
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");
                Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");
                // The translated, backward-compatible ID is returned, not the raw m_Node.ID.
                // GetLabelValue looks labels up by the raw ID.
                return NodeIDTranslation.GetBackwardCompatibleNodeID(m_Node.ID, m_ParentMobilizer.FileLoader);
            }
        }

        /// <summary>
        /// Gets or sets node's name.
        /// </summary>
        public string Name
        {
            get
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");
                return m_Node.Name;
            }
            set
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");
                m_Node.Name = value;
            }
        }

        /// <summary>
        /// Gets anchor node if one exists.
        /// </summary>
        public IHierarchyNodeProperties AnchorNode
        {
            get
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");
                Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");

                IHierarchyPartNode partNode = m_Node as IHierarchyPartNode; 
                if (partNode !=null)
                { 
                   IHierarchyNode anchorNode = partNode.Part.GetSnapToNode();
                   if (anchorNode != null)
                   {
                       // Each call returns a new wrapper with its own events and its own link and
                       // callout copies. Handlers attached to one wrapper are not raised by
                       // changes made through another.
                       return new HierarchyNodeProperties(anchorNode, m_ParentMobilizer);
                   }
                }
                return null;
            }

        }

        /// <summary>
        /// Gets a value indicating whether node has children.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                // Groups and Branches are both branch nodes; a Group is one whose descendants are
                // locked. Part nodes never report children.
                if (m_NodeType == HierarchyNodeType.Group || m_NodeType == HierarchyNodeType.Branch)
                {
                    Invariant.Check(m_Node is HierarchyBranchNode, "Invalid node type");
                    return ((HierarchyBranchNode)m_Node).Children.Count > 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets node's children.
        /// </summary>
        public ArrayList Children
        {
            get
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");
                Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");

                ArrayList children = new ArrayList();
                // HasChildren guarantees a branch node before the cast below. A part or an empty
                // branch gives an empty list, not null.
                if (HasChildren)
                {
                    foreach (HierarchyNodeBase child in (((HierarchyBranchNode)m_Node).Children.Values))
                    {
                        children.Add(new HierarchyNodeProperties(child, m_ParentMobilizer));
                    }
                }
                return children;
            }
        }


        /// <summary>
        /// Gets the type of the node.
        /// </summary>
        public HierarchyNodeType NodeType
        {
            get { return m_NodeType; }
        }


        /// <summary>
        /// Gets or sets absolute transformation matrix of this node.
        /// </summary>
        /// <remarks> Set only applicable for primitive node </remarks>
        public TransformationMatrix Transform
        {
            get
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");

                // For non-part nodes a default-constructed matrix is returned, never null, so the
                // null checks in AddRotation, AddTranslation and SetLocation never trip here.
                if (m_NodeType == HierarchyNodeType.Part)
                {
                    IHierarchyPartNode hierarchyNode = m_Node as IHierarchyPartNode;
                    return new TransformationMatrix(hierarchyNode.Part.WorldTransform);
                }

                return new TransformationMatrix();
            }
            set
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");

                // The target is applied as a relative move, moveBy = inverse(current world)
                // followed by the target. The inverse must be added first, or the move is measured
                // from the wrong frame. For pure translations, a part at (1,2,3) with a target of
                // (4,2,3) gets moveBy = translation (3,0,0). Writing the current transform back
                // does nothing and raises no event.
                if (m_NodeType == HierarchyNodeType.Part &&
                            !value.ConvertToPixel3Matrix().Equals((m_Node as IHierarchyPartNode).Part.WorldTransform))
                {
                    IHierarchyPartNode partNode = m_Node as IHierarchyPartNode;

                    IMatrix4x4 moveBy = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                    moveBy.AddTransform(partNode.Part.WorldTransform.Inverse());
                    Invariant.ObjectNotNull(moveBy, "moveBy");
                    moveBy.AddTransform(value.ConvertToPixel3Matrix());

                    IMatrix4x4 identity = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                    // The move is skipped when it works out to the identity, so
                    // NodeTransformChanged fires only when the part really moves.
                    if (!moveBy.Equals(identity))
                    {
                        partNode.Part.AddWorldTransform(moveBy, true);
                        OnNodeTransformChanged();
                    }

                }
            }
        }


        /// <summary>
        /// Gets or sets relative node's transformation matrix
        /// </summary>
        /// <remarks> Set only applicable for primitive node</remarks>
        public TransformationMatrix RelativeTransform
        {
            get
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");

                if (m_NodeType == HierarchyNodeType.Part)
                {
                    Invariant.Check(m_Node is HierarchyPartNode, "Invalid node type");
                    return new TransformationMatrix(((HierarchyPartNode)m_Node).Part.RelativeTransform);
                }
                else
                {
                    Invariant.Check(m_Node is HierarchyBranchNode, "Invalid node type");
                    return null;
                }
            }
            set
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");

                if (m_NodeType == HierarchyNodeType.Part)
                {
                    Invariant.Check(m_Node is HierarchyPartNode, "Invalid node type");
                    ((HierarchyPartNode)m_Node).Part.RelativeTransform = value.ConvertToPixel3Matrix();
                    OnNodeTransformChanged();
                }
            }
        }


        /// <summary>
        /// Gets or sets node's visibility.
        /// </summary>
        public bool Visible
        {
            get
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");
                if (m_NodeType == HierarchyNodeType.Part)
                {
                    Invariant.Check(m_Node is HierarchyPartNode, "Invalid node type");
                    return ((HierarchyNodeBase)m_Node).Visible;
                }
                else
                {
                    Invariant.Check(m_Node is HierarchyBranchNode, "Invalid node type");
                    // A branch counts as visible only when none of its part descendants is hidden.
                    // A branch with no parts reports true.
                    return !ContainsHiddenNode(m_Node as HierarchyBranchNode);
                }
            }
            set
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");
                if (m_NodeType == HierarchyNodeType.Part)
                {
                    Invariant.Check(m_Node is HierarchyPartNode, "Invalid node type");
                   
                    SetPartVisibility(m_Node as HierarchyPartNode, value);
                }
                else
                {
                    Invariant.Check(m_Node is HierarchyBranchNode, "Invalid node type");
                    // Every part below the branch is set one at a time. One NodeVisibilityChanged
                    // is raised for each part whose state actually changes, and none for the
                    // branch itself.
                    foreach (HierarchyPartNode partNode in (m_Node as HierarchyBranchNode).Enumerate(NodeCollector.Selector.PartNodes))
                    {
                        SetPartVisibility(partNode, value);
                    }
                }
               
            }
        }


        /// <summary>
        /// Gets or sets node's highlight.
        /// </summary>
        /// <remarks> Only applicable for part nodes </remarks>
        public bool Highlighted
        {
            get
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");
               
                if (m_NodeType == HierarchyNodeType.Part)
                {
                    Invariant.Check(m_Node is HierarchyPartNode, "Invalid node type");
                    return ((HierarchyPartNode)m_Node).Part.Highlighted;
                }
                else
                {
                    Invariant.Check(m_Node is HierarchyBranchNode, "Invalid node type");
                    // A branch counts as highlighted only when every part descendant is
                    // highlighted. A branch with no parts reports true.
                    return !ContainsUnhighlightedNode(m_Node as HierarchyBranchNode);
                }
            }
            set
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");
                if (m_NodeType == HierarchyNodeType.Part)
                {
                    Invariant.Check(m_Node is HierarchyPartNode, "Invalid node type");
                    SetPartHighlight((HierarchyPartNode)m_Node, value);
                }
                else
                {
                    Invariant.Check(m_Node is HierarchyBranchNode, "Invalid node type");
                    // As with visibility, one NodeHighlightChanged is raised for each part that
                    // changes.
                    foreach (HierarchyPartNode partNode in (m_Node as HierarchyBranchNode).Collect(NodeCollector.Selector.PartNodes).Values)
                    {
                        SetPartHighlight(partNode, value);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets node's MaintainHighlightInContextView.
        /// </summary>
        /// <remarks> Only applicable for part nodes </remarks>
        public bool MaintainHighlightInContextView
        {
            get
            {
                // Non-part nodes read false and ignore writes.
                if (NodeType == HierarchyNodeType.Part)
                {
                    IHierarchyPartNode part = m_Node as IHierarchyPartNode;
                    Precondition.ObjectNotNull(part, "part");
                    return part.MaintainHighlightInContextView;
                }
                return false;
            }
            set
            {
                if (NodeType == HierarchyNodeType.Part)
                {
                    IHierarchyPartNode part = m_Node as IHierarchyPartNode;
                    Precondition.ObjectNotNull(part, "part");
                    part.MaintainHighlightInContextView = value;
                }
            }
        }


        public bool OffHomeLocation
        {
            get
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");

                if (m_NodeType == HierarchyNodeType.Part)
                {
                    Invariant.Check(m_Node is HierarchyPartNode, "Invalid node type");
                    return !((m_Node as HierarchyPartNode).Part.WorldHomeLocation).Equals(((m_Node as IHierarchyPartNode).Part).WorldTransform);
                }
                else
                {
                    return false;
                }
            }
        }

        public bool Attached
        {
            get
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");
                return m_Node.Attached;
            }
        }


        /// <summary>
        /// Gets node's home location. The transform sets the part at its original position 
        /// Setting home location is not supported
        /// </summary>
        public TransformationMatrix HomeLocation
        {
            get
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");

                if (m_NodeType == HierarchyNodeType.Part)
                {
                    Invariant.Check(m_Node is HierarchyPartNode, "Invalid node type");
                    return new TransformationMatrix(((HierarchyPartNode)m_Node).Part.WorldHomeLocation);
                }
                else
                {
                    Invariant.Check(m_Node is HierarchyBranchNode, "Invalid node type");
                    return null;
                }
            }
        }


        /// <summary>
        /// Gets node's force relative transform.This is the transform which determines the node's final 
        /// position when the component is attached.
        /// Only part nodes support this functionality; other nodes return <B>null</B>.
        /// Setting home location is not supported
        /// </summary>
        public TransformationMatrix RelativeHomeLocation
        {
            get
            {
                if (m_NodeType == HierarchyNodeType.Part)
                {
                    Invariant.Check(m_Node is HierarchyPartNode, "Invalid node type");
                    return new TransformationMatrix(((HierarchyPartNode)m_Node).Part.RelativeHomeLocation);
                }
                else
                {
                    Invariant.Check(m_Node is HierarchyBranchNode, "Invalid node type");
                    return null;
                }
            }
        }


        /// <summary>
        /// Gets label names.
        /// </summary>
        public ArrayList LabelNames
        {
            // The names come from the mobilizer's label controller and are the same for every
            // node. They are not the labels set on this node.
            get { return m_ParentMobilizer.LabelController.GetLabelNames(); }
        }


        /// <summary>
        /// Gets number of labels.
        /// </summary>
        public int LabelCount
        {
            // This counts the label names known to the controller, not values held by this node.
            get { return LabelNames.Count; }
        }


        /// <summary>
        /// Gets links.
        /// </summary> 
        public ArrayList Links
        {
            get
            {
                Precondition.ObjectNotNull(m_Links, "m_Links");
                // The internal list is returned, not a copy. Callers who change it change this
                // object, and Dispose empties lists that callers still hold.
                return m_Links;
            }
        }


        /// <summary>
        /// Gets or sets locarion of component
        /// </summary>
        /// <remarks> Only support primitive type nodes </remarks>
        public HomogenousVector Location
        {
            get
            {
                if (NodeType == HierarchyNodeType.Part)
                {
                    IHierarchyPartNode part = m_Node as IHierarchyPartNode;

                    if (part != null)
                    {
                        return new HomogenousVector(part.Part.Location);
                    }
                }
                return null;
            }

            set
            {
                // A null location is ignored rather than rejected.
                if (NodeType == HierarchyNodeType.Part  && value != null)
                {
                    SetLocation(value.X, value.Y, value.Z);
                }
            }
        }


        /// <summary>
        /// Gets the number of links.
        /// </summary>
        public int LinkCount
        {
            get
            {
                Precondition.ObjectNotNull(m_Links, "m_Links");
                return m_Links.Count;
            }
        }


        /// <summary>
        /// Gets callouts.
        /// </summary>
        public ArrayList Callouts
        {
            get
            {
                Precondition.ObjectNotNull(m_Callouts, "m_Callouts");
                return m_Callouts;
            }
        }


        /// <summary>
        /// Gets callout node count.
        /// </summary>
        public int CalloutCount
        {
            get
            {
                Precondition.ObjectNotNull(m_Callouts, "m_Callouts");
                return m_Callouts.Count;
            }
        }


        public IHierarchyNodeProperties ParentNode
        {
            get
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");
                Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");
                if (m_Node.Parent != null)
                {
                    // Like Children and AnchorNode, this builds a new wrapper on every call, so
                    // the result is not the same instance across calls.
                    return new HierarchyNodeProperties(m_Node.Parent, m_ParentMobilizer); ;
                }
                else
                {
                    return null;
                }
                
            }
        }


        /// <summary>
        /// Gets node's local scale.
        /// </summary>
        /// <remarks> Only applicable for part nodes </remarks>
        public HomogenousVector Scale
        {
            get
            {
                Precondition.ObjectNotNull(m_Node, "m_Node");

                if (m_NodeType == HierarchyNodeType.Part)
                {
                    Invariant.Check(m_Node is HierarchyPartNode, "Invalid node type. Expected HierarchyPartNode.");
                    return new HomogenousVector((m_Node as HierarchyPartNode).Part.LocalScale);
                }
                else
                {
                    Invariant.Check(m_Node is HierarchyBranchNode, "Invalid node type. Expected HierarchyBranchNode.");
                    return null;
                }
            }
        }

        #endregion // Properties

        #region Constructors

        internal HierarchyNodeProperties(IHierarchyNode node, Mobilizer parentMobilizer)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(parentMobilizer, "parentMobilizer");

            // A Part is unwrapped to its underlying hierarchy node so m_Node is always a hierarchy
            // node. Reference comparisons in the event raisers and the type checks in SetNodeType
            // depend on this.
            if (node is Part)
            {
                m_Node = ((Part)node).UnderlyingNode;
            }
            else
            {
                m_Node = node;    
            }
                        
            m_ParentMobilizer = parentMobilizer;
            // m_Node must be assigned before this call. It decides Part, Group or Branch once, and
            // later changes to the node's locking are not reflected.
            SetNodeType();
            
            // Links and callouts are copied once at construction. Links or callouts added to the
            // node afterwards are not seen by this instance.
            PopulateLinks();
            PopulateCallouts();
        }

        #endregion // Constructors

        #region COM Visibility Operations

        /// <summary>
        /// Adds a rotation before existing transformation.
        /// </summary>
        /// <param name="axisX">X coordinate of axis.</param>
        /// <param name="axisY">Y coordinate of axis.</param>
        /// <param name="axisZ">Z coordinate of axis.</param>
        /// <param name="angle">Angle of rotation.</param>
        public void AddRotation(double axisX, double axisY, double axisZ, double angle)
        {
            // The rotation goes through the Transform setter, so it ignores constraints. It raises
            // NodeTransformChanged only if the resulting world transform differs from the current
            // one. Each read of Transform builds a new matrix, so the live part is changed only
            // through the setter.
            if (NodeType == HierarchyNodeType.Part && Transform != null)
            {
                Transform = Transform.AddRotation(axisX, axisY, axisZ, angle);
            }
            
        }


        /// <summary>
        /// To be used by ADT to add rotation which satisfies all constraints
        /// </summary>
        /// <param name="angle"> Angle tio be rotated</param>
        public void AddConstrainedRotation(double angle)
        {
            // Only a part whose active constraint is a rigid hinge can rotate here. Unconstrained
            // parts and every other constraint type are left untouched without an error or event.
            if (NodeType != HierarchyNodeType.Part)
                return;
            IHierarchyPartNode partNode = m_Node as IHierarchyPartNode;
            IConstraint activeConstraint = partNode.Part.ActiveConstraint;

            if (activeConstraint == null || activeConstraint.Type != ConstraintType.RigidHingeConstraint)
                return;
            // The constraint manager returns the delta that keeps the hinge satisfied. It must be
            // added to the world transform, not assigned to it.
            IMatrix4x4 moveBy = m_ParentMobilizer.KnowledgeObjectContext.ConstraintManager.RotateNode(m_Node as IHierarchyPartNode, angle, true);
            partNode.Part.AddWorldTransform(moveBy, true);
            OnNodeTransformChanged();
        }

        /// <summary>
        /// Adds a translation before existing transformation.
        /// </summary>
        /// <param name="x">Translation in X coordinate.</param>
        /// <param name="y">Translation in Y coordinate.</param>
        /// <param name="z">Translation in Z coordinate.</param>
        public void AddTranslation(double x, double y, double z)
        {
            if (NodeType == HierarchyNodeType.Part && Transform != null)
            {
                Transform = Transform.AddTranslation(x, y, z);
            }
        }


        /// <summary>
        /// To be used by ADT to translate parts according to constraints
        /// </summary>
        /// <param name="x">Translation in X coordinate</param>
        /// <param name="y">Translation in Y coordinate</param>
        /// <param name="z">Translation in Z coordinate</param>
        public void AddConstrainedTranslation(double x, double y, double z)
        {
            if (NodeType != HierarchyNodeType.Part)
                return;
            IHierarchyPartNode partNode = m_Node as IHierarchyPartNode;
            IConstraint activeConstraint = partNode.Part.ActiveConstraint;
            
            // An unconstrained part moves freely through the Transform setter, which raises the
            // event only if the position actually changes.
            if (activeConstraint == null)   // Move by default when node is unconstrained
            {
                Transform = Transform.AddTranslation(x, y, z);
                return;
            }

            switch (activeConstraint.Type)  // Move in a configuration locked by constraint
            {
                // Pin and hydraulic constraints turn the requested offset into a
                // constraint-satisfying delta, which is then added to the current world transform.
                case ConstraintType.RigidPinConstraint:
                case ConstraintType.HydraulicActuatorConstraint:
                    {
                        IMatrix4x4 moveBy = m_ParentMobilizer.KnowledgeObjectContext.ConstraintManager.MoveNode(partNode, RallaLia.PKM.N3DServices.N3DFactory.PrimitivesFactory.CreatePoint3D(x, y, z));
                        partNode.Part.AddWorldTransform(moveBy, true);
                        OnNodeTransformChanged();

                        break;
                    }
                case ConstraintType.Spring:
                    {
                        // Springs are moved using "MoveAnimatedNode" as it does the same as MoveConstrainedNode but does not maintain connection
                        m_ParentMobilizer.KnowledgeObjectContext.ConstraintManager.MoveAnimatedNode(partNode, RallaLia.PKM.N3DServices.N3DFactory.PrimitivesFactory.CreatePoint3D(x, y, z));
                        // This branch raises no NodeTransformChanged, so subscribers are not told
                        // about spring moves. Constraint types with no case here ignore the
                        // request.
                        break;
                    }
            }
        }
        /// <summary>
        /// Set location of component to absolute position provided
        /// </summary>
        /// <param name="x">New x coordinate of the component</param>
        /// <param name="y">New y coordinate of the component</param>
        /// <param name="z">New z coordinate of the component</param>
        public void SetLocation(double x, double y, double z)
        {
            if (NodeType == HierarchyNodeType.Part && Transform != null)
            {
                Transform = Transform.SetLocation(x, y, z);
            }
        }


        /// <summary>
        /// Releases memory.
        /// </summary>
        public void Dispose()
        {
            // After Dispose, most members fail their preconditions because m_Node and
            // m_ParentMobilizer are null. The wrapper must not be used again.
            m_ParentMobilizer = null;
            m_Node = null;
            if (m_Links != null)
            {
                m_Links.Clear();
                m_Links = null;
            }
            if (m_Callouts != null)
            {
                m_Callouts.Clear();
                m_Callouts = null;
            }
        }

        #endregion // COM Visibility Operations

        #region Public Methods

        internal IHierarchyNode Node
        {
            get { return m_Node; }
        }



        /// <summary>
        /// Get the label value from the label name and node ID.
        /// </summary>
        /// <param name="labelName">Name of the label.</param>
        /// <returns>The value of the given label for a node with the given ID.</returns>
        public string GetLabelValue(string labelName)
        {
            Precondition.ObjectNotNull(m_Node, "m_Node");
            Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");
            // An unknown label name gives String.Empty rather than an exception, so a missing
            // label and an empty value look the same.
            if (m_ParentMobilizer.LabelController.GetLabelNames().Contains(labelName))
            {
                return m_ParentMobilizer.LabelController.GetLabelValue(labelName, m_Node.ID);
            }
            else
            {
                return String.Empty;
            }

        }


        /// <summary>
        /// Gets links for the specified index.
        /// </summary>
        /// <param name="index">Index in link array.</param>
        /// <returns>LinkProperties for the given location index or <B>null</B>.</returns>
        public LinkProperties GetLinkProperties(int index)
        {
            Precondition.ObjectNotNull(m_Links, "m_Links");
            // An out-of-range index, including a negative one, gives null instead of throwing.
            if (index >= 0 && index < LinkCount)
            {
                return (LinkProperties)m_Links[index];
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Gets callouts for the specified index.
        /// </summary>
        /// <param name="index">Index in callout array.</param>
        public CalloutProperties GetCalloutProperties(int index)
        {
            // CalloutCount asserts that m_Callouts is not null, so this also fails after Dispose.
            if (index >= 0 && index < CalloutCount)
            {
                return (CalloutProperties)m_Callouts[index];
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Attach this node by returning the matrix back to the original state.
        /// </summary>
        public void Attach()
        {
            Precondition.ObjectNotNull(m_Node, "m_Node");
            // No NodeTransformChanged is raised here, even though the part returns to its home
            // transform.
            m_Node.ReturnToHome();
        }
        #endregion // Public Methods


        #region Event Raising Methods

        /// <summary>
        /// Raises node transform changed event.
        /// </summary>
        protected virtual void OnNodeTransformChanged()
        {
            if (NodeTransformChanged != null)
            {
                NodeTransformChangedEventArguments eventHandlerArguments = null;
                // Only part paths call this, so the event arguments always carry the part's world
                // transform as it is after the move.
                Invariant.Check(m_NodeType == HierarchyNodeType.Part, "Invalid node type");
                Invariant.Check(m_Node is HierarchyPartNode, "Invalid node type");
                eventHandlerArguments = new NodeTransformChangedEventArguments(new TransformationMatrix(((HierarchyPartNode)m_Node).Part.WorldTransform), this);
                // The sender is always this wrapper.
                NodeTransformChanged(this, eventHandlerArguments);
            }
        }


        /// <summary>
        /// Raises node visibility changed event.
        /// </summary>
        protected virtual void OnNodeVisibilityChanged(HierarchyPartNode part)
        {
            if (NodeVisibilityChanged != null)
            {
                HierarchyNodeProperties propertyNode = null;
                // Resolves reference issue. Check for reference equality against this.m_Node not part.RealHierarchyNode:
                // When part instances are collected from the cache (e.g. NodeVisibility is set), the RealHierarchyNode is null.
                // This is by design: Cached parts do not have that connection available. 
                if (part == this.m_Node)
                {
                    propertyNode = this;
                }
                else
                {
                    // The wrapper made for a descendant is new and has no subscribers. Only this
                    // wrapper's handlers are told about the change.
                    propertyNode = new HierarchyNodeProperties(part, m_ParentMobilizer);
                }
                
                NodeVisibilityChangedEventArguments nodeVisibilityChangedEventArguments = new
                    NodeVisibilityChangedEventArguments(part.Visible, propertyNode);
                // The sender is this wrapper even when the changed part is a descendant. Handlers
                // should use the node in the event arguments.
                NodeVisibilityChanged(this, nodeVisibilityChangedEventArguments);
            }
        }


        /// <summary>
        /// Raises node highlight changed event.
        /// </summary>
        /// <param name="part">Part node</param>
        protected virtual void OnNodeHighlightChanged(HierarchyPartNode part)
        {
            if (NodeHighlightChanged != null)
            {
                HierarchyNodeProperties propertyNode = null;
                // Resolves reference issue. Check for reference equality against this.m_Node not part.RealHierarchyNode:
                // When part instances are collected from the cache (e.g. NodeHighlight is set), the RealHierarchyNode is null.
                // This is by design: Cached parts do not have that connection available. 
                if (part == this.m_Node)
                {
                    propertyNode = this;
                }
                else
                {
                    propertyNode = new HierarchyNodeProperties(part, m_ParentMobilizer);
                }
                
                NodeHighlightChangedEventArguments nodeVisibilityChangedEventArguments = new
                    NodeHighlightChangedEventArguments(part.Part.Highlighted, propertyNode);
                NodeHighlightChanged(this, nodeVisibilityChangedEventArguments);
            }
        }

        #endregion // Event Raising Methods

        #region Private Methods

        private void SetNodeType()
        {
            if (m_Node is HierarchyPartNode)
            {
                m_NodeType = HierarchyNodeType.Part;
            }
            else if (m_Node is HierarchyBranchNode)
            {
                // Locked descendants turn a branch into a Group, which callers treat as one unit.
                if ((m_Node as HierarchyBranchNode).DescendantNodesLocked)
                {
                    m_NodeType = HierarchyNodeType.Group;
                }
                else
                {
                    m_NodeType = HierarchyNodeType.Branch;
                }
            }
            else
            {
                // Any other node type fails the invariant, and m_NodeType keeps its default value.
                Invariant.Check(false, "Invalid node type");
            }
        }


        private void PopulateLinks()
        {
            Precondition.ObjectNotNull(m_Node, "m_Node");
            m_Links = new ArrayList();

            // Cannot use CollectChildLinks() here as it does not return link version. This version is used
            // to populate link version, name and (Workcell) ID.
            foreach (RallaLia.PKM.Framework.ObjectManagement.LinkManagement.Link link in m_Node.Details.Links.Values)
            {
                m_Links.Add(new LinkProperties(link, m_ParentMobilizer));
            }
        }


        private void PopulateCallouts()
        {
            Precondition.ObjectNotNull(m_Node, "m_Node");
            Precondition.ObjectNotNull(m_ParentMobilizer, "m_ParentMobilizer");
            m_Callouts = new ArrayList();

            for (int count = 0; count < m_Node.Details.Callouts.Count; count++)
            {
                // Each callout is bound to the mobilizer's event hub key, so its events reach the
                // same mobilizer that owns this node.
                m_Callouts.Add(new CalloutProperties(m_Node.Details.Callouts[count], m_ParentMobilizer.EventHubKey));
            }
        }


        private void SetPartVisibility(HierarchyPartNode part, bool visible)
        {
            Precondition.ArgumentNotNull(part, "part");

            // Writes that change nothing are skipped, so no event is raised for parts already in
            // the requested state.
            if (part.Visible != visible)
            {
                part.Visible = visible;
                OnNodeVisibilityChanged(part);
            }
        }


        private void SetPartHighlight(HierarchyPartNode part, bool highlight)
        {
            Precondition.ArgumentNotNull(part, "part");

            // Writes that change nothing are skipped here too, so repeated sets on a branch raise
            // events only for parts that change.
            if (part.Part.Highlighted != highlight)
            {
                part.Part.Highlighted = highlight;
                OnNodeHighlightChanged(part);
            }
        }


        private bool ContainsHiddenNode(HierarchyBranchNode branch)
        {
            Precondition.ArgumentNotNull(branch, "branch");
            // The loop stops at the first hidden part, so an empty branch returns false.
            foreach (HierarchyPartNode partNode in branch.Enumerate(NodeCollector.Selector.PartNodes))
            {
                if (!partNode.Visible)
                {
                    return true;
                }
            }
            return false;
        }


        private bool ContainsUnhighlightedNode(HierarchyBranchNode branch)
        {
            Precondition.ArgumentNotNull(branch, "branch");
            // The loop stops at the first part that is not highlighted, so an empty branch returns
            // false.
            foreach (HierarchyPartNode partNode in branch.Enumerate(NodeCollector.Selector.PartNodes))
            {
                if (!partNode.Part.Highlighted)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion // Private Methods

        #region Data Members

        private IHierarchyNode m_Node;
        private HierarchyNodeType m_NodeType;
        private Mobilizer m_ParentMobilizer;
        private ArrayList m_Links;
        private ArrayList m_Callouts;

        #endregion // Data Members

    }
}
