/*
 * Declares the dual COM interface of one hierarchy node. It exposes the node's identity and type,
 * and tree navigation through its parent, anchor and children. Placement comes as absolute and
 * relative transforms plus home locations, alongside visibility and highlight state and the node's
 * labels, links and callouts. Movement is offered as free or constrained rotation and translation.
 * Three events, typed by delegates nested in HierarchyNodeProperties, report transform, visibility
 * and highlight changes.
 */
using System.Collections;
using System.Runtime.InteropServices;
using RallaLia.PKM.Mobilizer.API.Callout;
using RallaLia.PKM.Mobilizer.API.Link;

namespace RallaLia.PKM.Mobilizer.API.Hierarchy
{
    /// <summary>
    /// The automation interface of HierarchyNodeProperties: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IHierarchyNodeProperties
    {
        event HierarchyNodeProperties.NodeTransformChangedDelegate NodeTransformChanged;
        event HierarchyNodeProperties.NodeVisibilityChangedDelegate NodeVisibilityChanged;
        event HierarchyNodeProperties.NodeHighlightChangedDelegate NodeHighlightChanged;
        string ID { get; }
        string Name { get; set; }
        IHierarchyNodeProperties AnchorNode { get; }
        bool HasChildren { get; }
        ArrayList Children { get; }
        HierarchyNodeType NodeType { get; }
        TransformationMatrix Transform { get; set; }
        TransformationMatrix RelativeTransform { get; set; }
        bool Visible { get; set; }
        bool Highlighted { get; set; }
        bool MaintainHighlightInContextView { get; set; }
        bool OffHomeLocation { get; }
        bool Attached { get; }
        TransformationMatrix HomeLocation { get; }
        TransformationMatrix RelativeHomeLocation { get; }
        ArrayList LabelNames { get; }
        int LabelCount { get; }
        ArrayList Links { get; }
        HomogenousVector Location { get; set; }
        int LinkCount { get; }
        ArrayList Callouts { get; }
        int CalloutCount { get; }
        IHierarchyNodeProperties ParentNode { get; }
        HomogenousVector Scale { get; }
        void AddRotation(double axisX, double axisY, double axisZ, double angle);
        void AddConstrainedRotation(double angle);
        void AddTranslation(double x, double y, double z);
        void AddConstrainedTranslation(double x, double y, double z);
        void SetLocation(double x, double y, double z);
        string GetLabelValue(string labelName);
        /// <summary>
        /// Links and callouts can be read as whole ArrayLists or one at a time by index, alongside
        /// LinkCount and CalloutCount. The indexed getters return the concrete LinkProperties and
        /// CalloutProperties classes.
        /// </summary>
        LinkProperties GetLinkProperties(int index);
        CalloutProperties GetCalloutProperties(int index);
        void Attach();
    }
}
