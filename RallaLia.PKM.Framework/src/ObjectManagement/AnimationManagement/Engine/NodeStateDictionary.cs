using System;
using System.Collections.Specialized;
#if !PocketPC
#endif


using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.Utility;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.PKM.Framework.ObjectManagement;


namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine
{
  /// <summary>
  /// A key-value pair collection of <see cref="string" /> and <see cref="RallaLia.Extensibility.KnowledgeObject.Animations.INodeState" /> used to store NodeStates by name..
  /// </summary>
  /// <remarks>
  /// The ClippingCube-portion of the <see cref="RallaLia.Extensibility.KnowledgeObject.Animations.INodeState" />' has been disabled.
  /// </remarks>
  /// 
  public class NodeStateDictionary : NameObjectCollectionBase, INodeStateDictionary
  {
    #region Local class definition NodeState

    /// <summary>
    /// Captures the pertinent state information of an <see cref="IPart" /> for one frame of animation.
    /// </summary>
    /// <remarks>
    /// The ClippingCube-portion of the <see cref="RallaLia.Extensibility.KnowledgeObject.Animations.INodeState" />' has been disabled.
    /// </remarks>
    public class NodeState : INodeState, IDisposable
    {
      #region Creators

      /// <summary>
      /// Initializes a new instance of the <see cref="NodeState" /> class.
      /// </summary>
      public NodeState(IHierarchyNode node)
      {
        this.ID = node.ID;
        this.HierarchyNode = node;
        IHierarchyPartNode nodeAsPartNode = node as IHierarchyPartNode;
        if (nodeAsPartNode != null)
        {
          IPart part = nodeAsPartNode.Part;
          IMatrix4x4 worldTransform = part.WorldTransform;
          Precondition.Check(
          !Double.IsNaN(worldTransform.Translation.X) &&
          !Double.IsNaN(worldTransform.Translation.Y) && 
          !Double.IsNaN(worldTransform.Translation.Z),
          "Attempting to create a NodeState with a bad world transform.");



          IMatrix4x4 relativeTransform = part.RelativeTransform;
          Precondition.Check(
          !Double.IsNaN(relativeTransform.Translation.X) &&
          !Double.IsNaN(relativeTransform.Translation.Y) && 
          !Double.IsNaN(relativeTransform.Translation.Z),
          "Attempting to create a NodeState with a bad relative transform.");

          this.SetTransform(worldTransform, relativeTransform);

          // Wow, this is really confusing. For the IPart.Visible needs to be set along with the 
          // HierarchyPartNode. Seperate them causes endless confusion.
          this.Visible = nodeAsPartNode.Visible;

          // IDs must always, always be in sync
          this.ID = nodeAsPartNode.ID;
        }
        return;
      }


      public NodeState(string nodeID)
      {
        this.m_ID = nodeID;
      }

      internal NodeState(IHierarchyPartNode node, bool visible, IMatrix4x4 worldTransform, IMatrix4x4 relativeTransform)
      {

        Precondition.Check(
        !Double.IsNaN(worldTransform.Translation.X) &&
        !Double.IsNaN(worldTransform.Translation.Y) &&
        !Double.IsNaN(worldTransform.Translation.Z),
        "Attempting to set a NodeState with a bad transform.");

        Precondition.Check(
        !Double.IsNaN(relativeTransform.Translation.X) &&
        !Double.IsNaN(relativeTransform.Translation.Y) &&
        !Double.IsNaN(relativeTransform.Translation.Z),
        "Attempting to set a NodeState with a bad transform.");

        m_ID = node.ID;
        m_HierarchyNode = node;
        m_Visible = visible;
        m_WorldTransformation = worldTransform;
        m_RelativeTransformation = relativeTransform;

      }

      #endregion

      #region IDisposable Members

      public void Dispose()
      {
        m_RelativeTransformation = null;
        m_WorldTransformation = null;
        m_HierarchyNode = null;
      }


      #endregion



      #region INodeState Members

      public ICubeInt3D ClippingCube
      {
        get
        {
          return null;
        }
        set
        {
        }
      }

      public string ID
      {
        get { return m_ID; }
        set { m_ID = value; }
      }

      
      public IMatrix4x4 WorldTransformation
      {
        get { return m_WorldTransformation; }
        set { m_WorldTransformation = value; }
      }

      public IMatrix4x4 RelativeTransformation
      {
        get { return m_RelativeTransformation; }
        set { m_RelativeTransformation = value; }
      }


      public bool Visible
      {
        get { return m_Visible; }
        set { m_Visible = value; }
      }

      #endregion

      public IHierarchyNode HierarchyNode
      {
        get { return m_HierarchyNode; }
        set 
        { 
          m_HierarchyNode = value;
          if (m_HierarchyNode != null)
          {
            this.ID = value.ID;
            IHierarchyPartNode nodeAsPartNode = value as IHierarchyPartNode;
            if (nodeAsPartNode != null)
            {
              // Let's set the rest of the fields too.
              this.Visible = nodeAsPartNode.Visible;
              this.m_RelativeTransformation = nodeAsPartNode.Part.RelativeTransform;
              this.m_WorldTransformation = nodeAsPartNode.Part.WorldTransform;
            }
          }
        }
      }

      public void SetTransform(IMatrix4x4 worldTransform, IMatrix4x4 relativeTransform)
      {

        Precondition.Check(
        !Double.IsNaN(worldTransform.Translation.X) &&
        !Double.IsNaN(worldTransform.Translation.Y) &&
        !Double.IsNaN(worldTransform.Translation.Z),
        "Attempting to set a NodeState with a bad transform.");

        Precondition.Check(
        !Double.IsNaN(relativeTransform.Translation.X) &&
        !Double.IsNaN(relativeTransform.Translation.Y) &&
        !Double.IsNaN(relativeTransform.Translation.Z),
        "Attempting to set a NodeState with a bad transform.");

        m_WorldTransformation = worldTransform.Clone();
        m_RelativeTransformation = relativeTransform.Clone();
      }

      #region Instance methods

      public INodeState Clone()
      {
        NodeState returnValue = m_HierarchyNode != null ? new NodeState(m_HierarchyNode) : new NodeState(m_ID);

        if (m_HierarchyNode is HierarchyManagement.HierarchyPartNode)
        {
          returnValue.SetTransform(m_WorldTransformation, m_RelativeTransformation);
          returnValue.Visible = m_Visible;
        }
        return returnValue;
      }

      public static INodeState GenerateReadOnlyNodeState(INodeStateDictionary previousNodeStates, IHierarchyPartNode partNode, bool isVisible, IMatrix4x4 newWorldTransform, IMatrix4x4 relativeTransform)
      {
        Precondition.ArgumentNotNull(partNode, "partNode");
        Precondition.ArgumentNotNull(newWorldTransform, "newWorldTransform");
        Precondition.ArgumentNotNull(relativeTransform, "relativeTransform");

        if (previousNodeStates != null)
        {
          INodeState previousNodeState = previousNodeStates[partNode.ID];
          Invariant.ObjectNotNull(previousNodeState, "previousNodeState");


          bool isSameVisibility = isVisible == previousNodeState.Visible;
          bool isSameWorldTransform = MathLibrary.IsMatrixSimilar(newWorldTransform, previousNodeState.WorldTransformation);
          bool isSameRelativeTransform = MathLibrary.IsMatrixSimilar(relativeTransform, previousNodeState.RelativeTransformation);

          if (!isSameVisibility || !isSameWorldTransform || !isSameRelativeTransform)
          {

            // Preserve matrix references whenever possible.
            return new NodeState(
            partNode,
            isVisible,
            isSameWorldTransform ? previousNodeState.WorldTransformation : newWorldTransform,
            isSameRelativeTransform ? previousNodeState.RelativeTransformation : relativeTransform
            );
          }
          else
          {
            return previousNodeState;
          }
        }
        else
        {
          return new NodeState(
          partNode,
          isVisible,
          newWorldTransform,
          relativeTransform
          );
        }
      }
      #endregion

      #region Member variables
      private IMatrix4x4 m_RelativeTransformation;
      private string m_ID;
      private bool m_Visible = true;
      private IHierarchyNode m_HierarchyNode;
      private IMatrix4x4 m_WorldTransformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
      
      #endregion
    }

    #endregion

    #region Creators

    /// <summary>
    /// Initializes a new instance of the <see cref="NodeStateDictionary" /> class.
    /// </summary>
    public NodeStateDictionary()
      : base()
    {
    }

    #endregion

    #region INodeStateDictionary Members

    /// <summary>
    /// Gets state at the specified index.
    /// </summary>
    /// <value>The node.</value>
    public INodeState this[int index]
    {
      get
      {
        Precondition.Check(index >= 0 && index < this.Count,
          "Index must be greater than or equal to zero and less than this.Count.");
        return (NodeState)this.BaseGet(index);
      }
    }

    /// <summary>
    /// Gets or sets state with the specified node name.
    /// </summary>
    /// <value>State.</value>
    public INodeState this[string key]
    {
      get
      {
        return (NodeState)this.BaseGet(key);
      }
      set
      {
        this.BaseSet(key, value);
      }
    }

    /// <summary>
    /// Gets all the node state names.
    /// </summary>
    /// <value>All keys.</value>
    public string[] AllKeys
    {
      get { return this.BaseGetAllKeys(); }
    }


    /// <summary>
    /// Gets all node states.
    /// </summary>
    /// <value>All values.</value>
    public System.Array AllValues
    {
      get { return this.BaseGetAllValues(); }
    }

    /// <summary>
    /// Gets a value indicating whether this instance contains any states.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance has keys; otherwise, <c>false</c>.
    /// </value>
    public bool HasKeys
    {
      get { return this.BaseHasKeys(); }
    }

    /// <summary>
    /// Adds an element with the specified name and value to the collection.
    /// </summary>
    /// <remarks>
    /// Naively removes any previously-existing <see cref="NodeState"/>, as the old base's 
    /// insertion logic was rather buggy.
    /// </remarks>
    /// <param name="key">The pair name.</param>
    /// <param name="state">The object value.</param>
    public void Add(string key, INodeState state)
    {
      if (this.BaseGet(key) != null)
      {
        Remove(key);
      }
      BaseAdd(key, state);
    }

    /// <summary>
    /// Removes the mapping for this key from this map if present.
    /// </summary>
    /// <param name="key">The name of the key pair to remove.</param>
    public void Remove(string key)
    {
      this.BaseRemove(key);
    }

    /// <summary>
    /// Removes an element from the collection by index.
    /// </summary>
    /// <param name="index">The index of the element to remove.</param>
    public void Remove(int index)
    {
      this.BaseRemoveAt(index);
    }

    /// <summary>
    /// Removes all element from the collection.
    /// </summary>
    public void Clear()
    {
      this.BaseClear();
    }


    #endregion


  }







}
