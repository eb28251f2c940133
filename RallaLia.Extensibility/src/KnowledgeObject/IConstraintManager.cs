using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// Keeps the constraints of a configuration and moves parts within them.
	/// </summary>
	public interface IConstraintManager : IBaseDataManager, IDisposable
	{
		IEnumerable<IConstraint> AvailableConstraints {get;}

		IList<IConstraint> AllEnabledConstraints {get;}

		IList<IConstraint> VisibleConstraints {get;}

		/// <summary>The enabled constraints that act on parts from outside (not animated ones).</summary>
		ReadOnlyCollection<IConstraint> ActiveExternalConstraints {get;}

		bool HasActiveExternalConstraints {get;}

		bool HasConstraints {get;}

		IEnumerable<string> EnabledConstraintIDs {get;}

		bool ShowAnimatedConstraintTooltips {get; set;}

		bool ConstraintsVisible {get; set;}

		IConstraint GetConstraintByID(string id);

		IConstraint GetConstraintByName(string name);

		bool ConstraintNameExists(string name);

		bool ConstraintExists(IConstraint constraint);

		bool ConstraintExists(string classA, string classB);

		void AddConstraint(IConstraint constraint);

		void CreateConstraint(ConstraintType type, string classA, string classB);

		IPhysicalConstraint CreateConstraint(string name, ConstraintType type, IHierarchyPartNode constrainedPart);

		void EditConstraint(IConstraint originalConstraint, IConstraint newConstraint);

		void RemoveConstraints(IEnumerable<IConstraint> constraints);

		/// <summary>Shows the constraints in use and whether the user may go on; false when refused.</summary>
		bool CheckAndShowConstraintsInUseErrorMessage(IEnumerable<IConstraint> constraintsToCheck);

		void SetConstraintVisibility(IList<IConstraint> constraintsToSet, bool visibility);

		/// <summary>The animated constraints that are active, with their times.</summary>
		Dictionary<string, TimeSpan> GetActiveAnimatedConstraints();

		void SetConstraintsToTime(Dictionary<string, TimeSpan> constraints);

		IConstraint GetRelevantAnimatedConstraint(string configurationId, string animationId);

		IEnumerable<IConstraint> GetAnimatedConstraintsWithConfigId(string configId);

		void RemoveAnimatedConstraintsFromConfigurationWithAnimationId(string configurationId, string animationId);

		/// <summary>Removes the animated constraints of a configuration (when it is deleted).</summary>
		void RemoveAnimatedConstraintsWithConfigId(string configurationId);

		void SaveEnabledConstraints(IConstraint changingState);

		void RestoreEnabledConstraints();

		void RefreshConstraintsActiveState(IEnumerable<IConstraint> constraints);

		void RefreshConstraintActiveState(IAnimatedConstraint constraint, IFrameworkWorkspace workspace, IHierarchyPartNode part, IMatrix4x4 beforeTransform, IMatrix4x4 afterTransform);

		void RefreshAnimatedConstraintsActiveState(IHierarchyNodeCollection nodes);

		void ResetTypedConstraint(IHierarchyPartNode part);

		void SuspendConstraintHandling();

		void ResumeConstraintHandling();

		void BeginAttachMode();

		void EndAttachMode();

		/// <summary>Moves a part as far as its constraints allow; returns the transformation applied.</summary>
		IMatrix4x4 MoveNode(IHierarchyPartNode part, IPoint3D startPosition, IPoint3D endPosition, IPoint3D worldOffset);

		IMatrix4x4 MoveNode(IHierarchyPartNode part, double amount);

		IMatrix4x4 MoveNode(IHierarchyPartNode part, IPoint3D forceVector);

		void MoveAnimatedNode(IHierarchyPartNode part, IPoint3D forceVector);

		/// <summary>Rotates a part as far as its constraints allow; returns the transformation applied.</summary>
		IMatrix4x4 RotateNode(IHierarchyPartNode part, IPoint3D mouseDownWorldPoint, IPoint3D rotationStartPoint, IPoint3D rotationEndPoint);

		IMatrix4x4 RotateNode(IHierarchyPartNode part, double rotationAngle, bool respectRotationBoundary = false);
	}
}
