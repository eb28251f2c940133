using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.Extensibility.KnowledgeObject.Parts
{
	/// <summary>
	/// This class contains all necessary parameters for a part in the knowledge object.
	/// </summary>
	public interface IPart : IWorkspaceObject, IDisposable
	{
		#region Properties - Access

        /// <summary>
        /// The ID can be replaced when InsertPart asks for a new one.
        /// </summary>
        string ID { get; }
        bool IsClassified { get; }
        string Classification { get; }
        IPartDetails Details { get; }
        IMatrix4x4 RelativeHomeLocation { get; }
        IMatrix4x4 WorldHomeLocation { get; }
        /// <summary>
        /// The only location property with a setter; the home locations change only through the Set
        /// methods.
        /// </summary>
        IMatrix4x4 RelativeTransform { get; set; }
        bool Attached { get; }
        IConstraint ActiveConstraint { get; set; }
        List<IConstraint> AssociatedConstraints { get; }
        IHierarchyPartNode AssociatedHierarchyNode { get; }
        /// <summary>
        /// Unsigned, so an order is never negative; ApplyPartsOrder sets it in bulk.
        /// </summary>
        uint Order { get; set; }
		#endregion Properties - Access

		/// <summary>
		/// Returns true when the part's location after it has been autoplaced into the kolt model coordinate system
		/// is identical to the part's location after it was autoplaced in the individual part coordinate system
		/// 
		/// When location is identical after autoplacement into the model coordinate system and after any subsequent
		/// loading and autoplacement into the individual part coordinate system, then it does not matter much if
		/// the part has a attached or home location or two model matrices.
		/// </summary>
		/// <returns></returns>
		bool IsWorldTransformsSimilar();

		/// <summary>
		/// The flag tells whether the part is shown in the primary canvas.
		/// </summary>
		void ReturnToHome(bool isPartInPrimaryCanvas);
        void SetWorldHomeLocation(IMatrix4x4 worldHomeLocation);
        /// <summary>
        /// The attached location can be given as absolute in the world or relative to the parent;
        /// both forms take the parent part.
        /// </summary>
        void SetAttachedLocationAbsolute(IMatrix4x4 worldAttachedLocation, IPart parent);
        void SetAttachedLocationRelative(IMatrix4x4 relativeAttachedLocation, IPart parent);
        IHierarchyPartNode GetSnapToNode();
        void SetParentPartNode(IHierarchyPartNode partNode);
        void SetSnapToNodeToNull();
        void SetModelData(IModelData modelData);

        bool Loaded { get; }
        IPoint3D PivotPoint { get; set; }
        bool IsDefaultPivotPoint { get; }
        /// <summary>
        /// Tests whether a candidate pivot point lies within the part.
        /// </summary>
        bool IsWithinPartBoundary(IPoint3D newPoint);
        /// <summary>
        /// Gives the pivot as it would be at the given world transform.
        /// </summary>
        IPoint3D GetPivotPointAtLocation(IMatrix4x4 worldTransform);
    }
}
