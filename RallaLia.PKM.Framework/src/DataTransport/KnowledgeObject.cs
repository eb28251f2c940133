/*
 * Base class for a loaded knowledge object: it keeps its file and web locations, the collection of
 * available part nodes, the order of parts, and a flag saying the model must be saved again.
 * LoadFlatTree turns each part from a PartManager into a hierarchy node and a matching order
 * entry, and the bounding-box and highest-voxel-count helpers then read from that collection. The
 * available parts collection is not created in this class, so a derived class must assign it
 * before any of these members are used.
 */
#region USINGS

using System;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.ModelManagement;
using RallaLia.PKM.N3DServices;
using static RallaLia.PKM.N3DServices.N3DFactory;

#endregion

namespace RallaLia.PKM.Framework.DataTransport
{
  public abstract class KnowledgeObject : IKnowledgeObject
  {
    /// <summary>
    /// Protected and left null here; derived classes are expected to fill it before LoadFlatTree
    /// runs.
    /// </summary>
    protected IHierarchyNodeCollection m_AvailableParts;
    private IPartsOrderCollection m_PartsOrder = new PartsOrderCollection();
    protected object m_EventHubKey = null;
    private string m_KnowledgeObjectFilePath;
    private string m_KnowledgeObjectOriginalURILocation;
    private string m_KnowledgeObjectOriginalLocation;
    private string m_KnowledgeObjectWebPath;
    /// <summary>
    /// Set to true when PartsOrder is replaced with a different collection; it is cleared only
    /// through the ResaveModel setter.
    /// </summary>
    private bool m_ResaveModel;
    #region Public Properties

    public string KnowledgeObjectFilePath
    {
      get
      {
        return m_KnowledgeObjectFilePath;
      }
      set
      {
        Precondition.Check( value != null && value != String.Empty, "Set_KnowledgeObjectFilePath: value not valid." );
        m_KnowledgeObjectFilePath = value;
      }
    }

    public string KnowledgeObjectOriginalURILocation
    {
      get
      {
        return m_KnowledgeObjectOriginalURILocation;
      }
      set
      {
        m_KnowledgeObjectOriginalURILocation = value;
      }
    }

    public string KnowledgeObjectWebPath
    {
      get
      {
        return m_KnowledgeObjectWebPath;
      }
      set
      {
        m_KnowledgeObjectWebPath = value;
      }
    }

    public string KnowledgeObjectOriginalLocation
    {
      get
      {
        return m_KnowledgeObjectOriginalLocation;
      }
      set
      {
        m_KnowledgeObjectOriginalLocation = value;
      }
    }

    public IHierarchyNodeCollection AvailableParts
    {
      get { return m_AvailableParts; }
    }

    /// <summary>
    /// Returns the first part with the largest voxel count, since a later part wins only when
    /// strictly larger; with counts 5, 9, 9 the first 9 is returned, and an empty collection gives
    /// null.
    /// </summary>
    public IHierarchyPartNode HighestVoxelCountPart
    {
      get
      {
        HierarchyPartNode highestResolutionPart = null;
        // Each value is cast to HierarchyPartNode, so another node type in the collection causes
        // an InvalidCastException here.
        foreach( HierarchyPartNode currentPart in m_AvailableParts.Values )
          if( highestResolutionPart == null || highestResolutionPart.VoxelCount < currentPart.VoxelCount )
          {
            highestResolutionPart = currentPart;
          }
        return highestResolutionPart;
      }
    }

    public IPartsOrderCollection PartsOrder
    {
      get
      {
        return m_PartsOrder;
      }
      set
      {
        Precondition.ArgumentNotNull( value, "partsOrder" );
        // Assigning the same collection again is a no-op and does not set ResaveModel.
        if( m_PartsOrder != value )
        {
          m_PartsOrder = value;
          m_ResaveModel = true;
        }
      }
    }

    public bool ResaveModel
    {
      get { return m_ResaveModel; }
      set { m_ResaveModel = value; }
    }
    #endregion //Public Properties

    #region Public Constructors

    public KnowledgeObject( object eventHubKey )
    {
      m_EventHubKey = eventHubKey;
    }

    public KnowledgeObject( string knowledgeObjectFilePath, object eventHubKey )
    {
      Precondition.Check( knowledgeObjectFilePath != null && knowledgeObjectFilePath != String.Empty,
        "KnowledgeObject: knowledgeObjectFilePath not valid." );
      Precondition.ArgumentNotNull( eventHubKey, "eventHubKey" );
      // All three locations start at the given path; KnowledgeObjectOriginalLocation is left null.
      m_KnowledgeObjectFilePath = m_KnowledgeObjectOriginalURILocation = m_KnowledgeObjectWebPath = knowledgeObjectFilePath;
      m_EventHubKey = eventHubKey;
    }

    #endregion //Contructors

    #region Public Methods

    public void LoadFlatTree( IModelDataManager modelDataManager, PartManager partManager )
    {
      try
      {
        foreach( IPart part in partManager )
        {
          // Each part becomes a flat top-level node with no parent node, and gets an order entry
          // built from its id and voxel count, so both collections grow together.
          IHierarchyPartNode newPartNode = new HierarchyPartNode( part.ID, part, null, m_EventHubKey );
          m_AvailableParts.Add( newPartNode );
          m_PartsOrder.Add(
            new PartOrderDescriptor( part.ID, part.VoxelCount ) );
        }
      }
      catch( InvalidCastException ice )
      {
        // Errors are shown and swallowed, so parts added before the failure stay in both
        // collections and the postcondition still runs.
        MessageBox.Show( "KnowledgeObject.LoadFlatTree: " + ice.ToString(), Application.ProductName,
          MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
      }
      catch( Exception ex )
      {
        MessageBox.Show( "KnowledgeObject.LoadFlatTree: " + ex.ToString(), Application.ProductName,
          MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
      }

      // Requires at least one part once loading ends, whether or not an exception was caught.
      Postcondition.Check( m_AvailableParts.Count > 0, "KnowledgeObject.LoadFlatTree: m_AvailableParts loading error." );
    }

    public int CalculateLongestModelDimension()
    {
      ICube3D bounding = CalculateAvailablePartsBoundingBox();
      // Convert.ToInt32 rounds to the nearest integer with ties to even, so a longest side of 12.5
      // gives 12 and 13.5 gives 14.
      return Convert.ToInt32( Math.Max( bounding.Width, Math.Max( bounding.Height, bounding.Depth ) ) );
    }
    #endregion //Public Methods

    #region Private Methods

    /// <summary>
    /// Scales each part's integer bounding box by its local scale about the box centre and merges
    /// the results into one box.
    /// </summary>
    private ICube3D CalculateAvailablePartsBoundingBox()
    {
      // The min values start at MaxValue and the max values at MinValue, so any part replaces
      // them; with no parts they stay at these extremes.
      double minX = double.MaxValue;
      double minY = double.MaxValue;
      double minZ = double.MaxValue;
      double maxX = double.MinValue;
      double maxY = double.MinValue;
      double maxZ = double.MinValue;
      ICubeInt3D partCube = null;
      foreach( IHierarchyPartNode part in AvailableParts.Values )
      {
        partCube = part.BoundingBox;
        IPointInt3D max;
        IPointInt3D min;
        max = partCube.MaxPoint;
        min = partCube.MinPoint;
        // Casting one side to double before adding avoids integer overflow for large coordinates.
        double ccX = ( (double)max.X + min.X ) / 2.0;
        double ccY = ( (double)max.Y + min.Y ) / 2.0;
        double ccZ = ( (double)max.Z + min.Z ) / 2.0;
        double dX = ccX - min.X;
        double dY = ccY - min.Y;
        double dZ = ccZ - min.Z;
        IPoint3D localScale = part.Part.LocalScale;
        // Example on X: min 0, max 10, scale 2 gives centre 5 and half-extent 5, so the scaled
        // span is -5 to 15.
        minX = Math.Min( ccX - dX * localScale.X, minX );
        minY = Math.Min( ccY - dY * localScale.Y, minY );
        minZ = Math.Min( ccZ - dZ * localScale.Z, minZ );
        maxX = Math.Max( ccX + dX * localScale.X, maxX );
        maxY = Math.Max( ccY + dY * localScale.Y, maxY );
        maxZ = Math.Max( ccZ + dZ * localScale.Z, maxZ );
      }

      return N3DFactory.PrimitivesFactory.CreateCube3D(
        N3DFactory.PrimitivesFactory.CreatePoint3D( minX, minY, minZ ),
        N3DFactory.PrimitivesFactory.CreatePoint3D( maxX, maxY, maxZ ) );
    }

    #endregion //Private Methods
  }
}
