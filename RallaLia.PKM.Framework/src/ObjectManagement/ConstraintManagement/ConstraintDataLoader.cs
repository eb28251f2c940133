using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Transforms;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement
{
    /// <summary>
    /// Populates a constraints manager given the appropriate file containing 
    /// constraints data and a corresponding data schema.
    /// </summary>
    public class ConstraintDataLoader : BaseDataLoader
    {
        /// <summary>
        /// The caption used in the exceptions when there is incorrect configuration data.
        /// </summary>
        private static readonly String ConfigurationExceptionDataKey = "[ConstraintDataLoader] Configuration";


        #region Xpath search strings
        
        /// <summary>
        /// The xpath search string to match on the local name of the node regardless of namespace.
        /// </summary>
        private static readonly String LocalNameMatchingXpathSearchString = "//*[local-name()='{0}']";
        /// <summary>
        /// The search string to retrieve a descendant node by it's local name 
        /// regardless of what name space the XML element is.
        /// </summary>
        private const String DescendantNodeLocalNameMatchingSearchString = "descendant::*[local-name()='{0}']";
        /// <summary>
        /// The search string to retrieve a child node by it's local name 
        /// regardless of what name space the XML element is.
        /// </summary>
        private const String ChildNodeLocalNameMatchingSearchString = "child::*[local-name()='{0}']";
        /// <summary>
        /// The search string to retrieve a transform type in the specified namespace.
        /// </summary>
        private const String TransformsTypeSearchString = "RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Transforms.{0}";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConstraintDataLoader"/> class.
        /// </summary>
        /// <param name="eventHubKey">Used to identify interested consumers of this assembly's events.</param>
        /// <param name="context">Context used to obtain key objects such as the active <see cref="IN3DConfiguration"/>.</param>
        public ConstraintDataLoader(Object eventHubKey, IKnowledgeObjectContext context)
            : base(eventHubKey, context, ConstraintManager.ConstraintNamespace, ConstraintManager.ConstraintNamespaceUri)
        {
        }

        #endregion

        #region AnimationDataLoader implementation

        /// <summary>
        /// Populates the context's constraint manager with the constraints defined in the metadata file.
        /// </summary>
        /// <param name="metadataStream">The metadata file stream to load the constraints from.</param>
        /// <param name="configuration">Used for exception reporting.</param>
        /// <param name="fileVersion">Xml file's version.</param>
        public void LoadData(Stream metadataStream, IKnowledgeObjectConfiguration configuration, Version fileVersion)
        {
            Precondition.ArgumentNotNull(metadataStream, "metadataStream");
            Precondition.ArgumentNotNull(configuration, "configuration");
            Precondition.ArgumentNotNull(fileVersion, "fileVersion");

            try
            {
                StringCollection schemaLocations = new StringCollection();
                schemaLocations.Add(ConstraintManager.SchemaLocation);
                XPathDocument constraintData = MetadataTranslator.RetrieveReadOnlyMetadata(metadataStream, ConstraintManager.DataReferenceType, fileVersion, null, schemaLocations, ConstraintManager.PrepareTransformCollections(fileVersion), null);
                if (constraintData != null)
                {
                    ExtractConstraintData(constraintData);
                }
            }
            catch (Quaranor.Exceptions.BadPath)
            {
                // A bad path propagates unchanged, without the configuration ID attached to it.
                throw;
            }
            catch (Exception exception)
            {
                // Data.Add throws if the key is already present, so an exception that already
                // carries this key would be replaced by an ArgumentException.
                exception.Data.Add(ConfigurationExceptionDataKey, configuration.ID);
                throw;
            }
        }

        /// <summary>
        /// Populates the constraints manager with the constraints defined in the appropriate constraint metadata file.
        /// </summary>
        /// <param name="constraintDataDocument">The compiled constraint data.</param>
        private void ExtractConstraintData(XPathDocument constraintDataDocument)
        {
            XPathNavigator nav = constraintDataDocument.CreateNavigator();
            ConstraintManager constraintManager = m_KnowledgeObjectContext.ConstraintManager as ConstraintManager;
            Invariant.ObjectNotNull(constraintManager, "constraintManager");

            // Physical constraints are built and registered before animated ones, so the full
            // document is walked twice, once per pass, with each pass keeping only its own kind.
            IEnumerable<IConstraint> nonAnimatedConstraints = this.ExtractConstraints(nav, false);
            constraintManager.AddConstraints(nonAnimatedConstraints, false);

            IEnumerable<IConstraint> animatedConstraints = this.ExtractConstraints(nav, true);
            constraintManager.AddConstraints(animatedConstraints, false);
        }

        /// <summary>
        /// Extracts the constraint data.
        /// </summary>
        /// <param name="navigator">XPath navigator for the recursive calls to the constraint elements</param>
        /// <param name="loadingAnimatedConstraints">if <c>true</c> [loading animated constraints].</param>
        /// <returns></returns>
        private IEnumerable<IConstraint> ExtractConstraints(XPathNavigator navigator, Boolean loadingAnimatedConstraints)
        {
            XPathNodeIterator constraintElements = navigator.Select(String.Format(LocalNameMatchingXpathSearchString, ConstraintXmlConstants.ConstraintElementName));
            // Computed once per pass and shared by every physical constraint built in it.
            Int32 longestModelDimension = this.m_KnowledgeObjectContext.KnowledgeObject.CalculateLongestModelDimension();

            List<IConstraint> extractedConstraints = new List<IConstraint>();

            while (constraintElements.MoveNext())
            {
                XPathNavigator currentConstraint = constraintElements.Current;

                String currentConstraintId = currentConstraint.GetAttribute("id", String.Empty);
                String currentConstraintName = currentConstraint.GetAttribute(ConstraintXmlConstants.ConstraintNameAttribute, String.Empty);
                ConstraintType newConstraintType = this.GetConstraintType(currentConstraint);

                IConstraint extractedConstraint = null;
                switch (newConstraintType)
                {
                    case ConstraintType.ReferencedPart:
                    case ConstraintType.SlidingPart:
                    case ConstraintType.SlidingDistance:
                    case ConstraintType.Rotational:
                        // Each physical type is skipped during the animated pass, and Animated is
                        // skipped during the physical pass; an unknown type throws in either pass.
                        if (!loadingAnimatedConstraints)
                        {
                            extractedConstraint = this.CreatePhysicalConstraint(currentConstraintId, currentConstraintName, newConstraintType, currentConstraint, longestModelDimension);
                        }
                        break;

                    case ConstraintType.Animated:
                        if (loadingAnimatedConstraints)
                        {
                            extractedConstraint = this.CreateAnimatedConstraint(currentConstraintId, currentConstraintName, currentConstraint);
                        }
                        break;

                    default:
                        throw new ArgumentException("Invalid constraint type");
                }

                if (extractedConstraint != null)
                {
                    extractedConstraints.Add(extractedConstraint);
                }
            }
            return extractedConstraints;
        }

        /// <summary>
        /// Creates an animated constraint from the given configuration and animation id.
        /// </summary>
        /// <param name="id">The id to use when creating the animated constraint.</param>
        /// <param name="name">The name of the animated constraint.</param>
        /// <param name="constraintNode">The node containing the metadata for the prospective animated constraint.</param>
        /// <returns>The animated constraint or null if the animated constraint doesn't apply to this configuration.</returns>
        private IAnimatedConstraint CreateAnimatedConstraint(String id, String name, XPathNavigator constraintNode)
        {
            Precondition.ArgumentNotNull(constraintNode, "constraintNode");
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotEmpty(name, "name");

            String configurationId = constraintNode.GetAttribute(ConstraintXmlConstants.ConfigurationIdAttribute, String.Empty);
            String animationId = constraintNode.GetAttribute(ConstraintXmlConstants.AnimationIdAttribute, String.Empty);
            // A null result means the animation does not apply to this configuration, so the
            // constraint is skipped rather than registered.
            IKeyFrameDictionary keyFrames = IndependentAnimationLoader.LoadAnimationFromConfiguration(this.m_KnowledgeObjectContext, configurationId, animationId, false);
            if (keyFrames == null)
            {
                return null;
            }
            // Set before the key frames are handed to the constraint.
            keyFrames.LoadingPreference = AnimationLoadingOption.Forward;

            String startKeyFrameBehavior = constraintNode.GetAttribute(ConstraintXmlConstants.StartKeyFrameBehaviorAttribute, String.Empty);
            ConstraintPointBehavior constraintStartPointBehavior = MapConstraintPointBehavior(startKeyFrameBehavior);

            String endKeyFrameBehavior = constraintNode.GetAttribute(ConstraintXmlConstants.EndKeyFrameBehaviorAttribute, String.Empty);
            ConstraintPointBehavior constraintEndPointBehavior = MapConstraintPointBehavior(endKeyFrameBehavior);

            // The name is the fallback ID when the id attribute is absent or empty.
            AnimatedConstraint animatedConstraint = new AnimatedConstraint(!String.IsNullOrEmpty(id) ? id : name,
                                                                           name, configurationId, keyFrames, constraintStartPointBehavior,
                                                                           constraintEndPointBehavior);
            foreach (IHierarchyPartNode part in animatedConstraint.Parts.Values)
            {
                // The check keeps a part from listing the same constraint twice when it appears
                // more than once in Parts.
                if (!part.Part.AssociatedConstraints.Contains(animatedConstraint))
                {
                    part.Part.AssociatedConstraints.Add(animatedConstraint);
                }
            }

            return animatedConstraint;
        }

        /// <summary>
        /// Maps the constraint point behavior.
        /// </summary>
        /// <param name="behaviorText">The behavior text.</param>
        /// <returns></returns>
        private static ConstraintPointBehavior MapConstraintPointBehavior(String behaviorText)
        {
            // An absent behavior attribute yields an empty string, which fails here, so both key
            // frame behaviors are required on animated constraints.
            Precondition.ArgumentNotNull(behaviorText, "behaviorText");
            Precondition.ArgumentNotEmpty(behaviorText, "behaviorText");

            // Matching ignores case, so "forward" and "Forward" parse alike; unknown text makes
            // Enum.Parse throw.
            return (ConstraintPointBehavior)Enum.Parse(typeof(ConstraintPointBehavior), behaviorText, true);
        }

        /// <summary>
        /// Creates a physical constraint from the constraintNode.
        /// </summary>
        /// <param name="id">The id to use when creating the physical constraint.</param>
        /// <param name="name">The name of the physical constraint.</param>
        /// <param name="type">The physical constraint type.</param>
        /// <param name="constraintNode">The node containing the constraint data.</param>
        /// <param name="longestModelDimension">The longest dimension of the model in the scene.</param>
        /// <returns>The physical constraint created from the constraintNode or null if the physical constraint doesn't apply to this configuration.</returns>
        private IPhysicalConstraint CreatePhysicalConstraint(String id, String name, ConstraintType type, XPathNavigator constraintNode, Int32 longestModelDimension)
        {
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotEmpty(name, "name");
            Precondition.Argument(type != ConstraintType.Animated, "Animated is not a physical constraint");
            Precondition.ArgumentNotNull(constraintNode, "constraintNode");

            String constrainedPartId = constraintNode.GetAttribute(ConstraintXmlConstants.ConstrainedPartAttribute, String.Empty);
            String staticPartId = constraintNode.GetAttribute(ConstraintXmlConstants.StaticPartAttribute, String.Empty);
            IExcludedNodesManager excludedNodesManager = this.m_KnowledgeObjectContext.ActiveConfiguration.ExcludedNodesManager;

            // A constraint is dropped when either of its two parts is excluded by the active
            // configuration.
            if (excludedNodesManager.IsNodeExcluded(constrainedPartId) || excludedNodesManager.IsNodeExcluded(staticPartId))
            {
                // exclude the current constraint - its min config is not satisfied
                return null;
            }

            // The lookup result is cast with as, so a missing or non-hierarchy part passes null
            // into the constraint.
            IHierarchyPartNode constrainedPart = this.m_KnowledgeObjectContext.KnowledgeObject.AvailableParts.GetByKey(constrainedPartId) as IHierarchyPartNode;
            IHierarchyPartNode staticPart = this.m_KnowledgeObjectContext.KnowledgeObject.AvailableParts.GetByKey(staticPartId) as IHierarchyPartNode;

            IMatrix4x4 constrainedPartToStaticPartTransformMatrix = this.ConstructTransform(ConstraintXmlConstants.ConstrainedPartToStaticPartTransformElementName, constraintNode);

            // The identity-sized default from the factory stands when the relative matrix element
            // is absent.
            IMatrix4x4 relativeMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            if (constraintNode.SelectSingleNode(String.Format(DescendantNodeLocalNameMatchingSearchString, ConstraintXmlConstants.RelativeMatrixFromStaticPartElementName)) != null)
            {
                relativeMatrix = this.ConstructTransform(ConstraintXmlConstants.RelativeMatrixFromStaticPartElementName, constraintNode);
            }
            IPoint3D position = this.ConstructPoint3D(ConstraintXmlConstants.PositionElementName, constraintNode);
            IPoint3D orientation = this.ConstructPoint3D(ConstraintXmlConstants.OrientationElementName, constraintNode);

            IPhysicalConstraint constraint = new PhysicalConstraint(!String.IsNullOrEmpty(id) ? id : name, name, type, constrainedPart, staticPart, constrainedPartToStaticPartTransformMatrix, position, orientation, relativeMatrix, this.m_KnowledgeObjectContext, longestModelDimension);
            // Constraints start hidden.
            constraint.Visible = false;

            // End points must exist first, since point-transform pairs look them up by name.
            this.PopulateEndPoints(constraint, constraintNode);
            this.PopulatePointTransformPairs(constraint, constraintNode);

            return constraint;
        }

        /// <summary>
        /// Constructs the transform.
        /// </summary>
        /// <param name="transformName">Name of the transform.</param>
        /// <param name="sourceNode">The source node.</param>
        /// <returns>Neutral File Format element IMatrix4x4.</returns>
        private IMatrix4x4 ConstructTransform(String transformName, XPathNavigator sourceNode)
        {
            // Only the first descendant with this name is used, so a nested element of the same
            // name further down is never read as the outer transform.
            XPathNavigator transformNode = sourceNode.SelectSingleNode(String.Format(DescendantNodeLocalNameMatchingSearchString, transformName));
            XPathNodeIterator rowVectorIterator = transformNode.Select(String.Format(DescendantNodeLocalNameMatchingSearchString, ConstraintXmlConstants.RowVectorElementName));

            IMatrix4x4 transformMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            while (rowVectorIterator.MoveNext())
            {
                XPathNavigator rowVector = rowVectorIterator.Current;
                // CurrentPosition is 1-based, so the first row vector fills matrix row 0; more
                // than four row vectors would index past the matrix rows.
                transformMatrix.Set(rowVectorIterator.CurrentPosition - 1, 0, XmlConvert.ToDouble(rowVector.GetAttribute(ConstraintXmlConstants.VectorXAttribute, String.Empty)));
                transformMatrix.Set(rowVectorIterator.CurrentPosition - 1, 1, XmlConvert.ToDouble(rowVector.GetAttribute(ConstraintXmlConstants.VectorYAttribute, String.Empty)));
                transformMatrix.Set(rowVectorIterator.CurrentPosition - 1, 2, XmlConvert.ToDouble(rowVector.GetAttribute(ConstraintXmlConstants.VectorZAttribute, String.Empty)));
                transformMatrix.Set(rowVectorIterator.CurrentPosition - 1, 3, XmlConvert.ToDouble(rowVector.GetAttribute(ConstraintXmlConstants.VectorWAttribute, String.Empty)));
            }

            return transformMatrix;
        }

        /// <summary>
        /// Constructs the Point3D.
        /// </summary>
        /// <param name="nameOfNodeToSearch">The name of node to search.</param>
        /// <param name="constraintNode">The constraint node.</param>
        /// <returns>Neutral File Format element IPoint3D.</returns>
        private IPoint3D ConstructPoint3D(String nameOfNodeToSearch, XPathNavigator constraintNode)
        {
            XPathNavigator positionNode = constraintNode.SelectSingleNode(String.Format(DescendantNodeLocalNameMatchingSearchString, nameOfNodeToSearch));

            return N3DFactory.PrimitivesFactory.CreatePoint3D(XmlConvert.ToDouble(positionNode.GetAttribute(ConstraintXmlConstants.VectorXAttribute, String.Empty)), XmlConvert.ToDouble(positionNode.GetAttribute(ConstraintXmlConstants.VectorYAttribute, String.Empty)), XmlConvert.ToDouble(positionNode.GetAttribute(ConstraintXmlConstants.VectorZAttribute, String.Empty)));
        }

        /// <summary>
        /// Populates the endPoints.
        /// </summary>
        /// <param name="constraint">The target constraint.</param>
        /// <param name="constraintNode">The constraint node.</param>
        private void PopulateEndPoints(IPhysicalConstraint constraint, XPathNavigator constraintNode)
        {
            XPathNodeIterator transformPointIterator = constraintNode.Select(String.Format(DescendantNodeLocalNameMatchingSearchString, ConstraintXmlConstants.TransformPointElementName));

            // One matrix instance is passed as both initial matrices of every end point; the two
            // ConstructTransform calls below then assign fresh matrices per point.
            IMatrix4x4 transformPointMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            while (transformPointIterator.MoveNext())
            {
                XPathNavigator transformPoint = transformPointIterator.Current;
                String transformPointName = transformPoint.GetAttribute(ConstraintXmlConstants.TransformPointNameAttribute, String.Empty);
                Double distanceBetweenParts = XmlConvert.ToDouble(transformPoint.GetAttribute(ConstraintXmlConstants.TransformPointDistanceBetweenPartsAttribute, String.Empty));

                IConstraintPoint constraintPoint = new ConstraintPoint(transformPointName, distanceBetweenParts, transformPointMatrix, transformPointMatrix);
                String constraintPointBehavior = transformPoint.GetAttribute(ConstraintXmlConstants.TransformPointBehaviorAttribute, String.Empty);
                // Comparison is exact and case-sensitive, unlike the case-insensitive parse used
                // for animated constraints; any other text leaves the point's default behavior.
                if (constraintPointBehavior == ConstraintPointBehavior.AboveAnimations.ToString())
                {
                    constraintPoint.Behavior = ConstraintPointBehavior.AboveAnimations;
                }
                else if (constraintPointBehavior == ConstraintPointBehavior.BelowAnimations.ToString())
                {
                    constraintPoint.Behavior = ConstraintPointBehavior.BelowAnimations;
                }

                constraintPoint.ConstrainedPartMatrix = this.ConstructTransform(ConstraintXmlConstants.TransformPointConstrainedPartTransformElementName, transformPoint);
                constraintPoint.StaticPartMatrix = this.ConstructTransform(ConstraintXmlConstants.TransformPointStaticPartTransformElementName, transformPoint);
                constraint.AddTransform(constraintPoint, null);
            }
        }

        /// <summary>
        /// Populates the point-transform pairs.
        /// </summary>
        /// <param name="targetConstraint">The target constraint.</param>
        /// <param name="constraintNode">The constraint node.</param>
        private void PopulatePointTransformPairs(IPhysicalConstraint targetConstraint, XPathNavigator constraintNode)
        {
            XPathNodeIterator pointTransformPairIterator = constraintNode.Select(String.Format(DescendantNodeLocalNameMatchingSearchString, ConstraintXmlConstants.PointTransformPairElementName));
            while (pointTransformPairIterator.MoveNext())
            {
                XPathNavigator pointTransformPair = pointTransformPairIterator.Current;
                String endPointName = pointTransformPair.GetAttribute(ConstraintXmlConstants.TransformPointReferenceAttribute, String.Empty);
                IConstraintPoint endPoint = targetConstraint.GetEndPoint(endPointName);

                // Only a direct child transform is taken here, while BoltEffect transforms recurse
                // into their own child transforms.
                XPathNavigator transformNode = pointTransformPair.SelectSingleNode(String.Format(ChildNodeLocalNameMatchingSearchString, ConstraintXmlConstants.TransformElementName));
                IBaseTransform transform = this.CreateTransform(targetConstraint, transformNode, endPoint);

                targetConstraint.AddTransform(endPoint, transform);
            }
        }

        /// <summary>
        /// Creates a transform.
        /// </summary>
        /// <param name="targetConstraint">The target constraint.</param>
        /// <param name="transformNode">The node containing the transform metadata.</param>
        /// <param name="rotationPoint">The rotation point associated with this transform.</param>
        /// <returns></returns>
        private IBaseTransform CreateTransform(IConstraint targetConstraint, XPathNavigator transformNode, IConstraintPoint rotationPoint)
        {
            String transformType = transformNode.GetAttribute(ConstraintXmlConstants.TransformTypeAttribute, String.Empty);
            IBaseTransform extractedTransform = null;

            // The transform type attribute names a class in the Transforms namespace of this
            // assembly; a name with no such type leaves newTransformType null, no branch matches
            // and null is returned.
            Type newTransformType = Assembly.GetExecutingAssembly().GetType(String.Format(ConstraintDataLoader.TransformsTypeSearchString, transformType));

            if (newTransformType == typeof(BoltEffectTransform))
            {
                // Each nested transform is built recursively with the same rotation point, so bolt
                // effects can wrap rotation or translation transforms.
                XPathNavigator childTransformNode = transformNode.SelectSingleNode(String.Format(ConstraintDataLoader.ChildNodeLocalNameMatchingSearchString, ConstraintXmlConstants.ChildTransformElementName, String.Empty));
                XPathNodeIterator transformNodeIterator = childTransformNode.Select(String.Format(ConstraintDataLoader.ChildNodeLocalNameMatchingSearchString, ConstraintXmlConstants.TransformElementName));
                List<IBaseTransform> transforms = new List<IBaseTransform>();
                while (transformNodeIterator.MoveNext())
                {
                    transforms.Add(this.CreateTransform(targetConstraint, transformNodeIterator.Current, rotationPoint));
                }
                extractedTransform = new BoltEffectTransform(transforms.ToArray());
                String boltType = transformNode.GetAttribute(ConstraintXmlConstants.BoltTypeAttribute, String.Empty);
                if (boltType != String.Empty)
                {
                    // Enum.IsDefined is case-sensitive, so the saved thread type must match a
                    // member name exactly.
                    Invariant.Check(Enum.IsDefined(typeof(BoltThreadType), boltType), "Invalid thread type saved");
                    (extractedTransform as BoltEffectTransform).ThreadType = (BoltThreadType)Enum.Parse(typeof(BoltThreadType), boltType);
                }
                String numberOfRotations = transformNode.GetAttribute(ConstraintXmlConstants.NumberOfRotationsAttribute, String.Empty);
                if (numberOfRotations != String.Empty)
                {
                    (extractedTransform as BoltEffectTransform).NumberOfRotation = XmlConvert.ToDouble(numberOfRotations);
                }
            }
            else if (newTransformType == typeof(TranslationTransform))
            {
                IPhysicalConstraint physConstraint = targetConstraint as IPhysicalConstraint;
                IConstraintPoint startPoint = physConstraint.GetEndPoint(transformNode.GetAttribute(ConstraintXmlConstants.TranslationTransformStartPointNameAttribute, String.Empty));
                IConstraintPoint stopPoint = physConstraint.GetEndPoint(transformNode.GetAttribute(ConstraintXmlConstants.TranslationTransformStopPointNameAttribute, String.Empty));
                extractedTransform = new TranslationTransform(startPoint, stopPoint, this.m_KnowledgeObjectContext.ActiveViewport.ActiveCamera);
            }
            else if (newTransformType == typeof(RotationTransform))
            {
                extractedTransform = new RotationTransform(rotationPoint);
                (extractedTransform as RotationTransform).StartAngle = XmlConvert.ToDouble(transformNode.GetAttribute(ConstraintXmlConstants.RotationTransformStartAngleAttribute, String.Empty));
                (extractedTransform as RotationTransform).StopAngle = XmlConvert.ToDouble(transformNode.GetAttribute(ConstraintXmlConstants.RotationTransformStopAngleAttribute, String.Empty));
            }

            return extractedTransform;
        }

        /// <summary>
        /// Gets the type of the constraint to construct.
        /// </summary>
        /// <param name="constraintNode">The constraint node.</param>
        /// <returns>Neutral File Format constraint type</returns>
        private ConstraintType GetConstraintType(XPathNavigator constraintNode)
        {
            Precondition.ArgumentNotNull(constraintNode, "constraintNode");

            String constraintTypeAttribute = constraintNode.GetAttribute(ConstraintXmlConstants.ConstraintTypeAttribute, String.Empty);

            // IsDefined requires an exact, case-sensitive member name; an empty or unknown type
            // fails here before parsing.
            Precondition.Check(Enum.IsDefined(typeof(ConstraintType), constraintTypeAttribute), "Invalid constraint type in XML");

            return (ConstraintType)Enum.Parse(typeof(ConstraintType), constraintTypeAttribute);
        }
        #endregion
    }
}
