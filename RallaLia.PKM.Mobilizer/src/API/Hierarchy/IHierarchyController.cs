/*
 * Declares the dual COM interface over the model's node hierarchy. It exposes the hierarchy as an
 * XmlDocument or an inner XML string, and looks up nodes by ID, index or viewport point. It also
 * offers batch transform and visibility changes on lists of node IDs, plus model-wide dimensions
 * and material.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;

namespace RallaLia.PKM.Mobilizer.API.Hierarchy
{
    /// <summary>
    /// The automation interface of HierarchyController: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IHierarchyController
    {
        XmlDocument HierarchyXml { get; }
        string HierarchyXmlInnerXml { get; }
        int NodeCount { get; }
        ArrayList NodeIDs { get; }
        ArrayList Nodes { get; }
        IHierarchyNodeProperties RootNode { get; }
        ArrayList ExcludedNodes { get; }
        /// <summary>
        /// Unlike RootNode, which is typed as the interface, this lookup returns the concrete
        /// HierarchyNodeProperties class.
        /// </summary>
        HierarchyNodeProperties GetNodeProperties(string nodeID);
        string GetNodeID(int index);
        string GetNodeIDFromViewport(int x, int y);
        void TransformNodes(ArrayList nodeIDs, TransformationMatrix translation);
        void AddTransformToNodes(ArrayList nodeIDs, TransformationMatrix transform);
        void AttachAll();
        Cube GetModelDimensions();
        void SetNodesVisibility(ArrayList nodeIDs, bool visibility);
        ArrayList GetLockedNodes();
        void SetModelMaterial(double ambient, double diffuse, double specular, double highlightSize);
        ModelMaterial GetModelMaterial();
    }
}
