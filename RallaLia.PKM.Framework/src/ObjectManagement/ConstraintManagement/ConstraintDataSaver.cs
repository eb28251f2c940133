/*
 * Serializes the knowledge object's current constraints to XML. The root element is in the
 * constraint namespace and holds a metadata element with the data version, then one element per
 * available constraint. Physical constraints add part IDs, vectors, matrices, end points and a
 * point-transform table; animated constraints add configuration, animation and keyframe-behaviour
 * attributes. SaveData writes the tree to the caller's stream and, when the constraint manager
 * lists removed constraints, has an updater strip invalid constraints from the configurations the
 * file finder reports. ProcessData builds the same tree and passes the root element, serialized
 * through XmlSerializer, to the zip-file editor for the knowledge object's file.
 */
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Transforms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement
{
    /// <summary>
    /// Writes constraint data from the context's constraint manager; it keeps no state of its own
    /// beyond what the base saver holds.
    /// </summary>
    public class ConstraintDataSaver : BaseDataSaver
    {
        public ConstraintDataSaver(object eventHubKey, KnowledgeObjectContext context) : base(eventHubKey, context)
        {
        }

        /// <summary>
        /// Root creation, metadata and constraint elements must all be built before Save, because
        /// Save writes whatever the document holds at that moment. The other configurations are
        /// updated only after this stream has been written, and only when at least one constraint
        /// was removed.
        /// </summary>
        public void SaveData(Stream dataStream, FileFinder fileFinder)
        {
            XmlDocument document = new XmlDocument();
            XmlElement element = document.CreateElement(ConstraintManager.ConstraintNamespace, ConstraintXmlConstants.RootName, ConstraintManager.ConstraintNamespaceUri);

            BuildMetadata(document, element);
            BuildConstraintDocument(document, element);

            document.Save(dataStream);

            // With no removed constraints the file finder is not used at all, so other
            // configurations stay untouched.
            if ((m_KnowledgeObjectContext.ConstraintManager as ConstraintManager).RemovedConstraints.Count > 0)
            {
                UpdateConstraintsInOtherConfigurations(fileFinder);
            }
        }

        /// <summary>
        /// Fills the three out values from ConstraintManager: its data reference type, a collection
        /// holding its single schema location, and the transform list it prepares for the given
        /// version.
        /// </summary>
        protected override void GetTransformationInformation(Version version, out string dataReferenceType, out StringCollection schemaLocations, out ArrayList transforms)
        {
            dataReferenceType = ConstraintManager.DataReferenceType;
            schemaLocations = new StringCollection();
            schemaLocations.Add(ConstraintManager.SchemaLocation);
            transforms = ConstraintManager.PrepareTransformCollections(version);
        }

        /// <summary>
        /// Appends the metadata element as the root's first child and then makes the root the
        /// document element. It must run before BuildConstraintDocument so that metadata precedes
        /// the constraint elements. Calling it twice on one document fails, because an XmlDocument
        /// accepts only one document element.
        /// </summary>
        private void BuildMetadata(XmlDocument sourceDocument, XmlElement documentRoot)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(documentRoot, "documentRoot");

            XmlElement metadataElement = CreateXmlElement(ConstraintXmlConstants.MetadataElementName, sourceDocument);
            metadataElement.SetAttribute(ConstraintXmlConstants.MetadataVersionAttribute, ThreeKOKnowledgeObject.CurrentDataVersion);
            documentRoot.AppendChild(metadataElement);

            // The root is attached here, after its metadata child is in place; later appends to
            // the root still appear in the document, since it is the same node.
            sourceDocument.AppendChild(documentRoot);
        }

        /// <summary>
        /// Builds a fresh document exactly as SaveData does, reading constraints from the manager
        /// rather than from the list argument, and then serializes the root element into the
        /// knowledge object's file.
        /// </summary>
        private void ProcessData(List<IConstraint> receivedConstraints)
        {
            Precondition.ArgumentNotNull(receivedConstraints, "receivedConstraints");

            XmlDocument document = new XmlDocument();
            XmlElement element = document.CreateElement(ConstraintManager.ConstraintNamespace, ConstraintXmlConstants.RootName, ConstraintManager.ConstraintNamespaceUri);

            BuildMetadata(document, element);
            BuildConstraintDocument(document, element);
            PerformSerialization(element);
        }

        /// <summary>
        /// Copies the manager's AvailableConstraints into a local list first, so the
        /// element-building loop walks that copy rather than the manager's own enumeration. With no
        /// constraints the root holds only the metadata element.
        /// </summary>
        private void BuildConstraintDocument(XmlDocument constraintDocument, XmlElement constraintRoot)
        {
            List<IConstraint> availableConstraints = new List<IConstraint>();

            foreach (IConstraint constraint in m_KnowledgeObjectContext.ConstraintManager.AvailableConstraints)
            {
                availableConstraints.Add(constraint);
            }

            foreach (IConstraint constraint in availableConstraints)
            {
                XmlElement el = BuildConstraintDetails(constraint, constraintDocument);
                constraintRoot.AppendChild(el);
            }
        }

        /// <summary>
        /// XmlSerializer writes the whole element tree into a memory stream. That stream goes to
        /// EditZipFileData together with the knowledge object's file path and ConstraintLocation as
        /// the entry to edit.
        /// </summary>
        private void PerformSerialization(XmlElement constraintRoot)
        {
            Precondition.ArgumentNotNull(constraintRoot, "constraintRoot");
            using (MemoryStream dataStream = new MemoryStream())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(XmlElement));
                serializer.Serialize(dataStream, constraintRoot);
                DataProviderFactory.EditZipFileData(m_KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectFilePath, ConstraintManager.ConstraintLocation, dataStream, true, true);
                dataStream.Close();
            }
        }

        /// <summary>
        /// The ID must be non-null and non-empty because it becomes the "id" attribute. The
        /// physical and animated checks are independent, so a constraint implementing both
        /// interfaces gets both sets of attributes and children on the same element.
        /// </summary>
        private XmlElement BuildConstraintDetails(IConstraint constraint, XmlDocument sourceDocument)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(constraint.ID, "constraint.ID");
            Precondition.ArgumentNotEmpty(constraint.ID, "constraint.ID");

            XmlElement el = CreateXmlElement(ConstraintXmlConstants.ConstraintElementName, sourceDocument);

            el.SetAttribute("id", constraint.ID);
            el.SetAttribute(ConstraintXmlConstants.ConstraintNameAttribute, constraint.Name);
            // Type is written as the enum's name via ToString, so renaming an enum member changes
            // the saved text.
            el.SetAttribute(ConstraintXmlConstants.ConstraintTypeAttribute, constraint.Type.ToString());

            if (constraint is IPhysicalConstraint)
            {
                // The check tests the IPhysicalConstraint interface, but the details are read
                // through the PhysicalConstraint class, which carries the extra members used
                // below.
                PhysicalConstraint physicalConstraint = constraint as PhysicalConstraint;
                BuildPhysicalConstraintDetails(physicalConstraint, el, sourceDocument);
            }

            if (constraint is IAnimatedConstraint)
            {
                IAnimatedConstraint animatedConstraint = constraint as IAnimatedConstraint;
                BuildAnimatedConstraintDetails(animatedConstraint, el);
            }

            return el;
        }

        /// <summary>
        /// Adds four attributes to the existing constraint element: configuration id, animation id,
        /// and the start and end keyframe behaviours as enum names. It adds no child elements.
        /// </summary>
        private void BuildAnimatedConstraintDetails(IAnimatedConstraint animatedConstraint, XmlElement constraintElement)
        {
            Precondition.ArgumentNotNull(animatedConstraint, "animatedConstraint");
            Precondition.ArgumentNotNull(constraintElement, "constraintElement");

            constraintElement.SetAttribute(ConstraintXmlConstants.ConfigurationIdAttribute, animatedConstraint.ConfigurationId);
            constraintElement.SetAttribute(ConstraintXmlConstants.AnimationIdAttribute, animatedConstraint.Animation.ID);
            constraintElement.SetAttribute(ConstraintXmlConstants.StartKeyFrameBehaviorAttribute, animatedConstraint.StartBehavior.ToString());
            constraintElement.SetAttribute(ConstraintXmlConstants.EndKeyFrameBehaviorAttribute, animatedConstraint.EndBehavior.ToString());
        }

        /// <summary>
        /// Records the part IDs, using OriginalConstrainedPart for the constrained side. Children
        /// are appended in a fixed order: position, orientation (the line's guide vector),
        /// constrained-to-static transform, end points, point-transform table, then the relative
        /// matrix from the static part.
        /// </summary>
        private void BuildPhysicalConstraintDetails(PhysicalConstraint physicalConstraint, XmlElement constraintElement, XmlDocument sourceDocument)
        {
            Precondition.ArgumentNotNull(physicalConstraint, "physicalConstraint");
            Precondition.ArgumentNotNull(constraintElement, "constraintElement");
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");

            constraintElement.SetAttribute(ConstraintXmlConstants.ConstrainedPartAttribute, physicalConstraint.OriginalConstrainedPart.ID);
            constraintElement.SetAttribute(ConstraintXmlConstants.StaticPartAttribute, physicalConstraint.StaticPart.ID);
            constraintElement.AppendChild(CreateVectorElement(ConstraintXmlConstants.PositionElementName, sourceDocument, physicalConstraint.RelativePositionFromConstrainedPart));
            constraintElement.AppendChild(CreateVectorElement(ConstraintXmlConstants.OrientationElementName, sourceDocument, physicalConstraint.LineProperties.GuideVector));
            constraintElement.AppendChild(CreateMatrixElement(ConstraintXmlConstants.ConstrainedPartToStaticPartTransformElementName, sourceDocument, physicalConstraint.ConstrainedPartToStaticPartRelativeTransform));
            constraintElement.AppendChild(CreateEndPoints(sourceDocument, physicalConstraint.GetAllEndPoints()));
            constraintElement.AppendChild(CreatePointTransformTable(sourceDocument, physicalConstraint.PointToTransformTable));
            constraintElement.AppendChild(CreateMatrixElement(ConstraintXmlConstants.RelativeMatrixFromStaticPartElementName, sourceDocument, physicalConstraint.RelativeMatrixFromStaticPart));
        }

        /// <summary>
        /// Writes X, Y and Z as attributes using the invariant culture, so 1.5 is stored as "1.5"
        /// even where the current culture would write "1,5".
        /// </summary>
        private XmlElement CreateVectorElement(string vectorElementName, XmlDocument sourceDocument, IPoint3D vector)
        {
            Precondition.ArgumentNotNull(vectorElementName, "vectorElementName");
            Precondition.ArgumentNotEmpty(vectorElementName, "vectorElementName");
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(vector, "vector");

            XmlElement vectorElement = CreateXmlElement(vectorElementName, sourceDocument);
            vectorElement.SetAttribute(ConstraintXmlConstants.VectorXAttribute, vector.X.ToString(CultureInfo.InvariantCulture));
            vectorElement.SetAttribute(ConstraintXmlConstants.VectorYAttribute, vector.Y.ToString(CultureInfo.InvariantCulture));
            vectorElement.SetAttribute(ConstraintXmlConstants.VectorZAttribute, vector.Z.ToString(CultureInfo.InvariantCulture));
            return vectorElement;
        }

        /// <summary>
        /// Emits four row elements, and row element i holds Get(i,0) through Get(i,3) as its x, y,
        /// z and w attributes. For example, the third row element carries Get(2,0), Get(2,1),
        /// Get(2,2) and Get(2,3).
        /// </summary>
        private XmlElement CreateMatrixElement(string matrixElementName, XmlDocument sourceDocument, IMatrix4x4 matrix)
        {
            Precondition.ArgumentNotNull(matrixElementName, "matrixElementName");
            Precondition.ArgumentNotEmpty(matrixElementName, "matrixElementName");
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(matrix, "matrix");

            XmlElement matrixElement = CreateXmlElement(matrixElementName, sourceDocument);

            for (int i = 0; i < 4; i++)
            {
                XmlElement rowVectorElement = CreateXmlElement(ConstraintXmlConstants.RowVectorElementName, sourceDocument);

                rowVectorElement.SetAttribute(ConstraintXmlConstants.VectorXAttribute, matrix.Get(i, 0).ToString(CultureInfo.InvariantCulture));
                rowVectorElement.SetAttribute(ConstraintXmlConstants.VectorYAttribute, matrix.Get(i, 1).ToString(CultureInfo.InvariantCulture));
                rowVectorElement.SetAttribute(ConstraintXmlConstants.VectorZAttribute, matrix.Get(i, 2).ToString(CultureInfo.InvariantCulture));
                rowVectorElement.SetAttribute(ConstraintXmlConstants.VectorWAttribute, matrix.Get(i, 3).ToString(CultureInfo.InvariantCulture));
                matrixElement.AppendChild(rowVectorElement);
            }

            return matrixElement;
        }

        /// <summary>
        /// Writes one transform-point element per end point, in list order. Each holds the name,
        /// the distance between parts (invariant culture), the behaviour enum name, and two child
        /// matrices for the constrained-part and static-part transforms. An empty list yields an
        /// empty container element.
        /// </summary>
        private XmlElement CreateEndPoints(XmlDocument sourceDocument, List<IConstraintPoint> endPoints)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(endPoints, "endPoints");

            XmlElement transformPointsElement = CreateXmlElement(ConstraintXmlConstants.TransformPointsElementName, sourceDocument);
            foreach (IConstraintPoint endPoint in endPoints)
            {
                XmlElement transformPointElement = CreateXmlElement(ConstraintXmlConstants.TransformPointElementName, sourceDocument);
                transformPointElement.SetAttribute(ConstraintXmlConstants.TransformPointNameAttribute, endPoint.Name);
                transformPointElement.SetAttribute(ConstraintXmlConstants.TransformPointDistanceBetweenPartsAttribute, endPoint.DistanceBetweenParts.ToString(CultureInfo.InvariantCulture));
                transformPointElement.SetAttribute(ConstraintXmlConstants.TransformPointBehaviorAttribute, endPoint.Behavior.ToString());
                transformPointElement.AppendChild(CreateMatrixElement(ConstraintXmlConstants.TransformPointConstrainedPartTransformElementName, sourceDocument, endPoint.ConstrainedPartMatrix));
                transformPointElement.AppendChild(CreateMatrixElement(ConstraintXmlConstants.TransformPointStaticPartTransformElementName, sourceDocument, endPoint.StaticPartMatrix));
                transformPointsElement.AppendChild(transformPointElement);
            }

            return transformPointsElement;
        }

        /// <summary>
        /// Pairs whose Transform is null are skipped, so the table can hold fewer entries than the
        /// sequence has pairs. An empty sequence yields an empty table element.
        /// </summary>
        private XmlElement CreatePointTransformTable(XmlDocument sourceDocument, IReadOnlySequentialTransforms transformTable)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(transformTable, "transformTable");

            XmlElement pointTransformTableElement = CreateXmlElement(ConstraintXmlConstants.PointTransformTableElementName, sourceDocument);
            foreach (IPointTransformPair pointTransformPair in transformTable)
            {
                // BuildTransformElement rejects a null transform through its precondition, so this
                // filter keeps such pairs away from it.
                if (pointTransformPair.Transform != null)
                {
                    pointTransformTableElement.AppendChild(BuildPointTransformPair(pointTransformPair, sourceDocument));
                }
            }

            return pointTransformTableElement;
        }

        /// <summary>
        /// The pair refers to its point only by the point's Name, the same property written as the
        /// name attribute of each end-point element. The pair's single child is the transform
        /// element.
        /// </summary>
        private XmlElement BuildPointTransformPair(IPointTransformPair pointTransformPair, XmlDocument sourceDocument)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(pointTransformPair, "pointTransformPair");

            XmlElement pointTransformPairElement = CreateXmlElement(ConstraintXmlConstants.PointTransformPairElementName, sourceDocument);
            pointTransformPairElement.SetAttribute(ConstraintXmlConstants.TransformPointReferenceAttribute, pointTransformPair.Point.Name);

            pointTransformPairElement.AppendChild(BuildTransformElement(pointTransformPair.Transform, sourceDocument));

            return pointTransformPairElement;
        }

        /// <summary>
        /// Recursive. The type attribute is the runtime class name from GetType().Name, so renaming
        /// a transform class changes the saved value. Translation stores its start and end point
        /// names, rotation stores its angles in the invariant culture, and a bolt effect nests its
        /// child transforms. Any other transform type gets only the type attribute.
        /// </summary>
        private XmlElement BuildTransformElement(IBaseTransform transform, XmlDocument sourceDocument)
        {
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            Precondition.ArgumentNotNull(transform, "transform");

            XmlElement transformElement = CreateXmlElement(ConstraintXmlConstants.TransformElementName, sourceDocument);
            transformElement.SetAttribute(ConstraintXmlConstants.TransformTypeAttribute, transform.GetType().Name);

            if (transform is TranslationTransform)
            {
                transformElement.SetAttribute(ConstraintXmlConstants.TranslationTransformStartPointNameAttribute, (transform as TranslationTransform).StartPoint.Name);
                transformElement.SetAttribute(ConstraintXmlConstants.TranslationTransformStopPointNameAttribute, (transform as TranslationTransform).EndPoint.Name);
            }
            else if (transform is RotationTransform)
            {
                transformElement.SetAttribute(ConstraintXmlConstants.RotationTransformStartAngleAttribute, (transform as RotationTransform).StartAngle.ToString(CultureInfo.InvariantCulture));
                transformElement.SetAttribute(ConstraintXmlConstants.RotationTransformStopAngleAttribute, (transform as RotationTransform).StopAngle.ToString(CultureInfo.InvariantCulture));
            }
            else if (transform is BoltEffectTransform)
            {
                XmlElement childTransformCollection = CreateXmlElement(ConstraintXmlConstants.ChildTransformElementName, sourceDocument);

                BoltEffectTransform boltTransform = transform as BoltEffectTransform;
                foreach (IBaseTransform childTransform in boltTransform.Transforms)
                {
                    childTransformCollection.AppendChild(BuildTransformElement(childTransform, sourceDocument));
                }
                // Thread type is written as its enum name and the rotation count in the invariant
                // culture. The child collection is appended after the attributes, as the transform
                // element's only child.
                transformElement.SetAttribute(ConstraintXmlConstants.BoltTypeAttribute, boltTransform.ThreadType.ToString());
                transformElement.SetAttribute(ConstraintXmlConstants.NumberOfRotationsAttribute, boltTransform.NumberOfRotation.ToString(CultureInfo.InvariantCulture));
                transformElement.AppendChild(childTransformCollection);
            }

            return transformElement;
        }

        /// <summary>
        /// Every element goes through this helper, so each one shares the root's prefix and
        /// namespace URI. The name must be non-null and non-empty.
        /// </summary>
        private XmlElement CreateXmlElement(string elementName, XmlDocument sourceDocument)
        {
            Precondition.ArgumentNotNull(elementName, "elementName");
            Precondition.ArgumentNotEmpty(elementName, "elementName");
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");

            return sourceDocument.CreateElement(ConstraintManager.ConstraintNamespace, elementName, ConstraintManager.ConstraintNamespaceUri);
        }

        /// <summary>
        /// Reads the configuration properties through the file finder and copies the hashtable's
        /// values into a list sized to its count. The hashtable's enumeration order is not defined,
        /// so the updater receives the configurations in no guaranteed sequence.
        /// </summary>
        private void UpdateConstraintsInOtherConfigurations(FileFinder fileFinder)
        {
            ConstraintSystemUpdater updater = new ConstraintSystemUpdater(m_KnowledgeObjectContext, fileFinder);
            Hashtable configurationsFilenames = ConfigurationsListDataLoader.GetConfigurationsProperties(fileFinder);
            List<ConfigurationProperties> configurationsProperties = new List<ConfigurationProperties>(configurationsFilenames.Count);
            foreach (ConfigurationProperties p in configurationsFilenames.Values)
            {
                configurationsProperties.Add(p);
            }

            // The updater was built with the same context and file finder, so it works from the
            // context that holds the constraint manager read in SaveData.
            updater.RemoveInvalidConstraintsFromConfigurations(configurationsProperties);
        }
    }
}
