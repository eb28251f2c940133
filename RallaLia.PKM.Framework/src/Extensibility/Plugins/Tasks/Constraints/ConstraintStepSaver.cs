/*
 * Writes a ConstraintStep into a given step element in the format ConstraintStepLoader reads. It
 * adds one involved-constraints element, with one constraint element for each map entry. Each
 * constraint element has a name attribute set to the constraint ID, start and end values, and a
 * tolerance child. Every element is created with the task namespace prefix and URI, so the
 * loader's namespace-based child lookup finds them.
 */
namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints
{
	using System;
	using System.Xml;

	using RallaLia.Extensibility.KnowledgeObject.Tasks;
	using RallaLia.Extensibility.Plugins;
	using RallaLia.Extensibility.Plugins.Tasks;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.Extensibility.KnowledgeObject.Constraint;

	/// <summary>
	/// Saves constraint steps
	/// </summary>
	internal class ConstraintStepSaver : PluginBase, ITaskStepSaver
	{
		/// <summary>
		/// Fixed plugin identity; the name is the shared step type string plus "Saver".
		/// </summary>
		private static readonly Guid PluginID = new Guid("C8F66FC9-E9CE-492b-94B0-F1074AC3BC7B");
		private static readonly string PluginName = ConstraintStep.ConstraintStepType + "Saver";
		private static readonly Version PluginVersion = new Version(1, 0);

		private IHost m_Host;

		/// <summary>
		/// Same type string that the loader and ConstraintStep use.
		/// </summary>
		public string StepType
		{
			get { return ConstraintStep.ConstraintStepType; }
		}

		/// <summary>
		/// Initializes a new instance of <see cref="ConstraintStepSaver"/>.
		/// </summary>
		public ConstraintStepSaver()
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
		/// The step must be a ConstraintStep. The list element is always appended, even when
		/// ConstraintData is empty, and the loader's count check rejects such a list when it is
		/// read back.
		/// </summary>
		public void Save(ITaskStep taskStep, XmlElement stepNode, XmlDocument document)
		{
			Precondition.ArgumentNotNull(taskStep, "taskStep");
			Precondition.Argument(taskStep is ConstraintStep, "invalid constraint step");
			Precondition.ArgumentNotNull(stepNode, "node");
			Precondition.ArgumentNotNull(document, "document");

			ConstraintStep step = taskStep as ConstraintStep;
			XmlElement constraintListNode = document.CreateElement(TaskXmlConstants.TaskNamespacePrefix, TaskXmlConstants.InvolvedConstraintsTagName, TaskXmlConstants.TaskNamespaceUri);

			foreach (var pair in step.ConstraintData)
			{
				// Physical is tested first; the casts assume the data type that the creator and
				// the loader pair with each kind, and other constraint kinds are not written.
				if (pair.Key is IPhysicalConstraint)
				{
					constraintListNode.AppendChild(CreatePhysicalConstraintNode(document, pair.Key.ID, (PhysicalConstraintActionData)pair.Value));
				}
				else if (pair.Key is IAnimatedConstraint)
				{
					constraintListNode.AppendChild(CreateAnimatedConstraintNode(document, pair.Key.ID, (AnimatedConstraintActionData)pair.Value));
				}
			}

			// The list is attached only after all of its children are built.
			stepNode.AppendChild(constraintListNode);
		}

		private static XmlElement CreatePhysicalConstraintNode(XmlDocument document, string name,
			PhysicalConstraintActionData data)
		{
			XmlElement constraintNode = document.CreateElement(TaskXmlConstants.TaskNamespacePrefix, TaskXmlConstants.ConstraintTagName, TaskXmlConstants.TaskNamespaceUri);
			constraintNode.SetAttribute(TaskXmlConstants.ConstraintNameAttribute, name);
			constraintNode.SetAttribute(TaskXmlConstants.StartDistanceAttribute, XmlConvert.ToString(data.StartDistance));
			constraintNode.SetAttribute(TaskXmlConstants.EndDistanceAttribute, XmlConvert.ToString(data.EndDistance));
			constraintNode.SetAttribute(TaskXmlConstants.StartAngleAttribute, XmlConvert.ToString(data.StartAngle));
			constraintNode.SetAttribute(TaskXmlConstants.EndAngleAttribute, XmlConvert.ToString(data.EndAngle));

			XmlElement toleranceNode = document.CreateElement(TaskXmlConstants.TaskNamespacePrefix, TaskXmlConstants.ToleranceTagName, TaskXmlConstants.TaskNamespaceUri);
			toleranceNode.SetAttribute(TaskXmlConstants.StartToleranceDistanceAttribute, XmlConvert.ToString(data.StartToleranceDistance));
			toleranceNode.SetAttribute(TaskXmlConstants.EndToleranceDistanceAttribute, XmlConvert.ToString(data.EndToleranceDistance));
			toleranceNode.SetAttribute(TaskXmlConstants.StartToleranceAngleAttribute, XmlConvert.ToString(data.StartToleranceAngle));
			toleranceNode.SetAttribute(TaskXmlConstants.EndToleranceAngleAttribute, XmlConvert.ToString(data.EndToleranceAngle));
			constraintNode.AppendChild(toleranceNode);

			return constraintNode;
		}

        private static XmlElement CreateAnimatedConstraintNode(XmlDocument document, string name,
            AnimatedConstraintActionData data)
        {
            XmlElement constraintNode = document.CreateElement(TaskXmlConstants.TaskNamespacePrefix, TaskXmlConstants.ConstraintTagName, TaskXmlConstants.TaskNamespaceUri);
            constraintNode.SetAttribute(TaskXmlConstants.ConstraintNameAttribute, name);
            // Times are written as total milliseconds; for example, 1.5 seconds becomes "1500",
            // which the loader turns back with FromMilliseconds.
            constraintNode.SetAttribute(TaskXmlConstants.StartTimeAttribute, XmlConvert.ToString(data.StartTime.TotalMilliseconds));
            constraintNode.SetAttribute(TaskXmlConstants.EndTimeAttribute, XmlConvert.ToString(data.EndTime.TotalMilliseconds));
            XmlElement toleranceNode = document.CreateElement(TaskXmlConstants.TaskNamespacePrefix, TaskXmlConstants.ToleranceTagName, TaskXmlConstants.TaskNamespaceUri);
            toleranceNode.SetAttribute(TaskXmlConstants.StartTimeTolearanceAttribute, XmlConvert.ToString(data.StartToleranceTime.TotalMilliseconds));
            toleranceNode.SetAttribute(TaskXmlConstants.EndTimeTolearanceAttribute, XmlConvert.ToString(data.EndToleranceTime.TotalMilliseconds));
            constraintNode.AppendChild(toleranceNode);

            return constraintNode;
        }

		public void Dispose()
		{
			// The host reference is released; Initialize sets it again.
			m_Host = null;
		}
	}
}
