/*
 * Rebuilds a ConstraintStep from XML in the format ConstraintStepSaver writes. Load finds the
 * involved-constraints child of the step element and requires at least one constraint element in
 * it. It resolves each constraint by its name attribute through the host's constraint manager. It
 * then reads physical or animated action data from that element's attributes and its optional
 * tolerance child. Initialize must supply the host before Load, and Dispose clears it.
 */
namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints
{
	using System;
	using System.Xml;
	using System.Xml.XPath;

	using RallaLia.Extensibility.KnowledgeObject.Tasks;
	using RallaLia.Extensibility.Plugins;
	using RallaLia.Extensibility.Plugins.Tasks;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.Extensibility.KnowledgeObject.Constraint;

	/// <summary>
	/// Loads constraint step
	/// </summary>
	internal class ConstraintStepLoader : PluginBase, ITaskStepLoader
	{
		/// <summary>
		/// Fixed plugin identity; the name is the shared step type string plus "Loader".
		/// </summary>
		private static readonly Guid PluginID = new Guid("181DA592-36C3-4508-B636-86F3753D00E0");
		private static readonly string PluginName = ConstraintStep.ConstraintStepType + "Loader";
		private static readonly Version PluginVersion = new Version(1, 0);

		/// <summary>
		/// Set by Initialize and cleared by Dispose; Load uses its context to resolve constraints
		/// and to build the step.
		/// </summary>
		private IHost m_Host;

		/// <summary>
		/// Same type string that the creator's steps and the saver carry.
		/// </summary>
		public string StepType
		{
			get { return ConstraintStep.ConstraintStepType; }
		}

		/// <summary>
		/// Initializes a new instance of <see cref="ConstraintStepLoader"/>.
		/// </summary>
		public ConstraintStepLoader()
		{

			m_ID = PluginID;
			m_Name = PluginName;
			m_Version = PluginVersion;
		}

		public override void Initialize(IHost host)
		{
			Precondition.ArgumentNotNull(host, "host");
			m_Host = host;
		}

		/// <summary>
		/// Throws through the invariants on structurally broken XML. Returns null, rather than
		/// throwing, when any named constraint is not known to the constraint manager.
		/// </summary>
		public ITaskStep Load(XPathNavigator stepNode)
		{
			Precondition.ArgumentNotNull(stepNode, "stepNode");

			// Find list of constraints.            
			XPathNavigator listNode = stepNode.SelectSingleNode(String.Format(
				TaskXmlConstants.ChildNodeNameBasedSearchString, 
				TaskXmlConstants.InvolvedConstraintsTagName));

            

			// A step element without the list fails the invariant instead of returning null.
			Invariant.ObjectNotNull(listNode, "constraintListNode");
			// Children are matched in the step element's namespace, which holds for saved steps
			// because the saver writes every element with TaskNamespaceUri.
			XPathNodeIterator constraintsNodesIterator = listNode.SelectChildren(
				TaskXmlConstants.ConstraintTagName, stepNode.NamespaceURI);

			// A list with no constraint elements is rejected.
			Invariant.Check(constraintsNodesIterator.Count > 0, "Invalid constraint step");

			var constraintData = new System.Collections.Generic.Dictionary<IConstraint, IConstraintActionData>();

			while (constraintsNodesIterator.MoveNext())
			{ 
				XPathNavigator constraintNode = constraintsNodesIterator.Current;
				string constraintName = constraintNode.GetAttribute(TaskXmlConstants.ConstraintNameAttribute, string.Empty);
				// The name attribute holds the constraint ID that the saver wrote from
				// pair.Key.ID.
				Invariant.Check(constraintName != string.Empty, "empty constraintName");

                IConstraint constraint = m_Host.Context.ConstraintManager.GetConstraintByID(constraintName);
                if (constraint == null)
                {
                    // One unresolved constraint discards the whole step, including the entries
                    // already read.
                    return null;
                }
				// Load start time and end time.
                if (constraint is IPhysicalConstraint)
                {
                    // The physical test comes first, as in the creator; constraints of neither
                    // kind are skipped silently.
                    constraintData.Add(constraint, LoadPhysicalConstraintActionData(constraintNode));
                }
                else if (constraint is IAnimatedConstraint)
                {
                    constraintData.Add(constraint, LoadAnimatedConstraintActionData(constraintNode));
                }
			}
            // Built with the same context and map shape that ConstraintStepCreator produces.
            return new ConstraintStep(constraintData, m_Host.Context);
		}

		private static IConstraintActionData LoadPhysicalConstraintActionData(XPathNavigator constraintNode)
		{
			Precondition.ArgumentNotNull(constraintNode, "constraintNode");

			string startDistanceValue = constraintNode.GetAttribute(TaskXmlConstants.StartDistanceAttribute, string.Empty);
			Invariant.Check(startDistanceValue != string.Empty, "empty startDistanceValue");

			string endDistanceValue = constraintNode.GetAttribute(TaskXmlConstants.EndDistanceAttribute, string.Empty);
			Invariant.Check(endDistanceValue != string.Empty, "empty endDistanceValue");

			string startAngleValue = constraintNode.GetAttribute(TaskXmlConstants.StartAngleAttribute, string.Empty);
			Invariant.Check(startAngleValue != string.Empty, "empty startAngleValue");

			string endAngleValue = constraintNode.GetAttribute(TaskXmlConstants.EndAngleAttribute, string.Empty);
			Invariant.Check(endAngleValue != string.Empty, "empty endAngleValue");

			PhysicalConstraintActionData data = new PhysicalConstraintActionData(XmlConvert.ToDouble(startDistanceValue), 
				XmlConvert.ToDouble(endDistanceValue), XmlConvert.ToDouble(startAngleValue), XmlConvert.ToDouble(endAngleValue));

			// When the tolerance child is absent, the four tolerance properties are not assigned
			// here.
			XPathNavigator toleranceNode = constraintNode.SelectSingleNode(TaskXmlConstants.ToleranceNodeSearchString);
			// Tolerance is not a requirement for a constraint.
			if (toleranceNode != null)
			{
				string startDistanceTolerance = toleranceNode.GetAttribute(TaskXmlConstants.StartToleranceDistanceAttribute, string.Empty);
				Invariant.Check(startDistanceTolerance != string.Empty, "empty startToleranceDistance");
				data.StartToleranceDistance = XmlConvert.ToDouble(startDistanceTolerance);

				string endDistanceTolerance = toleranceNode.GetAttribute(TaskXmlConstants.EndToleranceDistanceAttribute, string.Empty);
				Invariant.Check(endDistanceTolerance != string.Empty, "empty endToleranceDistance");
				data.EndToleranceDistance = XmlConvert.ToDouble(endDistanceTolerance);

				string startAngleTolerance = toleranceNode.GetAttribute(TaskXmlConstants.StartToleranceAngleAttribute, string.Empty);
				Invariant.Check(startAngleTolerance != string.Empty, "empty startToleranceAngle");
				data.StartToleranceAngle = XmlConvert.ToDouble(startAngleTolerance);

				string endTimeTolerance = toleranceNode.GetAttribute(TaskXmlConstants.EndToleranceAngleAttribute, string.Empty);
				Invariant.Check(endTimeTolerance != string.Empty, "empty endToleranceAngle");
				data.EndToleranceAngle = XmlConvert.ToDouble(endTimeTolerance);
			}

			return data;
		}

        private static IConstraintActionData LoadAnimatedConstraintActionData(XPathNavigator constraintNode)
        {
            Precondition.ArgumentNotNull(constraintNode, "constraintNode");
            string startTimeValue = constraintNode.GetAttribute(TaskXmlConstants.StartTimeAttribute, string.Empty);
            double startMilliseconds = XmlConvert.ToDouble(startTimeValue);
            TimeSpan start = TimeSpan.FromMilliseconds(startMilliseconds);

            string endTimeValue = constraintNode.GetAttribute(TaskXmlConstants.EndTimeAttribute, string.Empty);
            double endMilliseconds = XmlConvert.ToDouble(endTimeValue);
            TimeSpan end = TimeSpan.FromMilliseconds(endMilliseconds);
            AnimatedConstraintActionData data = new AnimatedConstraintActionData(start, end);

            // If present, the tolerance child supplies both the start and end time tolerances,
            // also in milliseconds.
            XPathNavigator toleranceNode = constraintNode.SelectSingleNode(TaskXmlConstants.ToleranceNodeSearchString);
            // Tolerance is not a requirement for a constraint.
            if (toleranceNode != null)
            {
                string startTolerance = toleranceNode.GetAttribute(TaskXmlConstants.StartTimeTolearanceAttribute, string.Empty);
                double startMillisecondsTolerance = XmlConvert.ToDouble(startTolerance);
                data.StartToleranceTime = TimeSpan.FromMilliseconds(startMillisecondsTolerance);

                string endTolerance = toleranceNode.GetAttribute(TaskXmlConstants.EndTimeTolearanceAttribute, string.Empty);
                double endMillisecondsTolerance = XmlConvert.ToDouble(endTolerance);
                data.EndToleranceTime = TimeSpan.FromMilliseconds(endMillisecondsTolerance);
            }

            return data;
        }

		public void Dispose()
		{
			// Load needs Initialize again after this.
			m_Host = null;
		}
	}
}
