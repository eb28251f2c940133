/*
 * Tracks and applies the choices made while a part is inserted into a part hierarchy: scale, a
 * reference part, the part it attaches to and the attach location name. Each setter edits the
 * inserting part's transforms and its attach relationships in the shared knowledge object context
 * immediately, then raises PropertyChanged with one of the name constants. Setting ReferencePart
 * copies the reference's attachments and then switches ScaleType to Reference, which in turn sets
 * ScalePercentage. Every scale is computed from the local scale captured in the constructor, so
 * percentages never compound.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Extension.ModelEdit.Resources.Strings;
using RallaLia.PKM.Framework.ObjectManagement.Attachments;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Extension.ModelEdit.PartsManagement
{
    /// <summary>
    /// Settings object for a part being inserted; it is bound to one inserting part and one context
    /// for its whole life.
    /// </summary>
    public class PartInsertSettings : INotifyPropertyChanged
    {
        #region properties
        /// <summary>
        /// Names passed in PropertyChangedEventArgs, so listeners can compare against these rather
        /// than literal strings.
        /// </summary>
        public static readonly string ScaleTypeProperty = "ScaleType";
        public static readonly string ScalePercentageProperty = "ScalePercentage";
        public static readonly string ReferencePartProperty = "ReferencePart";
        public static readonly string PartToAttachToProperty = "PartToAttachTo";
        public static readonly string HomeLocationProperty = "HomeLocation";
        public static readonly string AttachLocationNameProperty = "AttachLocationName";
        public static readonly string InsertingPartProperty = "InsertingPart";
        #endregion
        #region private member
        /// <summary>
        /// The constructor fills only the previous home location and relative child transform; the
        /// previous parent and location name start null and change only through their setters.
        /// </summary>
        private IHierarchyPartNode m_PreviousParentPart;
        private string m_PreviousLocationName;
        private IMatrix4x4 m_PreviousHomeLocation;
        private IMatrix4x4 m_PreviousRelativeChildTransform;
        private ScaleType m_ScaleType;
        private double m_ScalePercentage;
        private IHierarchyPartNode m_InsertingPart;
        private IHierarchyPartNode m_ReferencePart;
        private IHierarchyPartNode m_PartToAttachTo;
        /// <summary>
        /// Local scale of the inserting part at construction; every ScalePercentage is applied to
        /// its X value, so 50% then 50% again gives half the original scale, not a quarter.
        /// </summary>
        private IPoint3D m_OldScale;
        private IKnowledgeObjectContext m_Context;
        /// <summary>
        /// Bounds of ScalePercentage in percent: values are clamped to the range 1 to 200.
        /// </summary>
        private static readonly double MaximumScale = 200;
        private static readonly double MinimumScale = 1;
        #endregion
        /// <summary>
        /// Starts in Custom mode at 100%, attached to parentPart; the inserting part must already
        /// have a primary attach relationship, because its relative child transform is read here
        /// without a null check.
        /// </summary>
        public PartInsertSettings(IHierarchyPartNode insertingPart, IHierarchyPartNode parentPart, IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(insertingPart, "insertingPart");
            Precondition.ArgumentNotNull(parentPart, "parentPart");
            Precondition.ArgumentNotNull(context, "context");
            m_Context = context;
            m_InsertingPart = insertingPart;
            m_ScaleType = ScaleType.Custom;
            m_ScalePercentage = 100;
            m_PartToAttachTo = parentPart;
            m_OldScale = insertingPart.Part.LocalScale;
            IAttachRelationship rel = context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(insertingPart.Part);
            m_PreviousRelativeChildTransform = rel.RelativeChildTransform;
            m_PreviousHomeLocation = insertingPart.Part.WorldHomeLocation;
        }

        public ScaleType ScaleType
        {
            get { return m_ScaleType; }
            set
            {
                // Reference is recomputed even when it is already selected, so setting
                // ReferencePart to a new part refreshes the scale; any other value is applied only
                // when it changes.
                if (m_ScaleType == ScaleType.Reference || m_ScaleType != value)
                {
                    m_ScaleType = value;
                    switch (m_ScaleType)
                    {
                        case ScaleType.Reference:
                            // Needs m_ReferencePart to be set; both sizes use the largest of
                            // width, height and depth of each bounding box.
                            double maxBBDimReference = Convert.ToDouble(Math.Max(m_ReferencePart.BoundingBox.Width,
                                Math.Max(m_ReferencePart.BoundingBox.Height, m_ReferencePart.BoundingBox.Depth)));
                            double minBBDimInsertingPart = Convert.ToDouble(Math.Max(m_InsertingPart.BoundingBox.Width,
                                Math.Max(m_InsertingPart.BoundingBox.Height, m_InsertingPart.BoundingBox.Depth)));
                            // Ratio of sizes times the ratio of local scales; for example, sizes
                            // 10 and 4 with reference scale X 1 and original scale X 1 give 2.5,
                            // that is 250%.
                            double scale = (maxBBDimReference / minBBDimInsertingPart)*
                                           (m_ReferencePart.Part.LocalScale.X/m_OldScale.X);
                            // The user is only told the limit is exceeded; the value is still
                            // passed on and ScalePercentage clamps it, so 250% becomes 200%.
                            if (scale*100 > MaximumScale)
                            {
                                MessageBox.Show(ErrorMessages.PartsInsertionMaxScaleReached, Application.ProductName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }

                            ScalePercentage = scale*100;
                            break;
                        case ScaleType.Custom:
                            break;
                    }
                    OnPropertyChanged(new PropertyChangedEventArgs(PartInsertSettings.ScaleTypeProperty));
                }
            }
        }           

        public double ScalePercentage
        {
            get { return m_ScalePercentage; }
            set
            {
                // Clamping: values above 200 become 200, values below 1 become 1; for example 250
                // gives 200, 0.3 gives 1, and 150 stays 150.
                double scale = m_OldScale.X;
                double fValue = value > MaximumScale ? MaximumScale : value;
                if (fValue != MaximumScale)
                {
                    fValue = value < MinimumScale ? MinimumScale : value;
                }
                // Percent times the original X scale; with original X 0.5 and value 150 this is
                // 75, so the part gets a uniform scale of 0.75.
                scale *= fValue;

                IPoint3D newScalePoint = m_Context.N3DFactory.PrimitivesFactory.CreatePoint3D(scale/100, scale/100, scale/100);
                // The current world transform is put into a new matrix before the part is moved,
                // so the placement can be put back afterwards.
                IMatrix4x4 oldWorldTransform = m_Context.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                oldWorldTransform.AddTransform(m_InsertingPart.Part.WorldTransform);
                IMatrix4x4 worldHomeLocationTransform = m_Context.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                worldHomeLocationTransform.AddTransform(m_InsertingPart.Part.WorldHomeLocation);
                // The part is first moved to its home location and scaled there, so the world
                // transform read next becomes the new, scaled home location.
                m_InsertingPart.Part.SetWorldTransform(worldHomeLocationTransform, false);
                m_InsertingPart.Part.LocalScale = newScalePoint;
                IMatrix4x4 scaledWorldHomeLocationTransform = m_Context.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                scaledWorldHomeLocationTransform.AddTransform(m_InsertingPart.Part.WorldTransform);
                m_InsertingPart.Part.SetWorldHomeLocation(scaledWorldHomeLocationTransform);
                // The part returns to the world transform it had before, and the new scale is set
                // once more after that move.
                m_InsertingPart.Part.SetWorldTransform(oldWorldTransform, false);
                m_InsertingPart.Part.LocalScale = newScalePoint;
                // The stored percentage follows the same clamping as the applied scale, so the
                // getter never returns a value outside 1 to 200.
                m_ScalePercentage = value > MaximumScale ? MaximumScale : value;
                if (m_ScalePercentage != MaximumScale)
                {
                    m_ScalePercentage = value < MinimumScale ? MinimumScale : value;
                }
                OnPropertyChanged(new PropertyChangedEventArgs(PartInsertSettings.ScalePercentageProperty));
            }
        }

        public IHierarchyPartNode ReferencePart
        {
            get { return m_ReferencePart; }
            set
            {
                // Setting the same part again does nothing: no relationships change and no event
                // is raised.
                if (m_ReferencePart == value)
                {
                    return;
                }

                // Non-primary relationships are cleared for any new value, null included; a null
                // value keeps the current primary relationship and scale type.
                m_ReferencePart = value;

                //clear secondary attach relationships
                ClearSecondaryAttachmentRelationships();
                //update locations and attachment relationships with the new reference part
                if (value != null)
                {
                    // delete old primary relationship
                    m_Context.AttachRelationships.DeleteAttachRelationship(m_Context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(m_InsertingPart.Part));
                    //update reference to other part
                    ICollection<IAttachRelationship> attachRelationships = m_Context.AttachRelationships.GetAttachRelationshipsForChild(value.Part);
                    // The inserting part takes over the relationships in which the reference part
                    // is the child, which sets PartToAttachTo.
                    UpdateAttachmentsWithNewReference(attachRelationships);
                }

                OnPropertyChanged(new PropertyChangedEventArgs(PartInsertSettings.ReferencePartProperty));
                if (m_ReferencePart != null)
                {
                    // Runs after the property event and always recomputes the scale from the new
                    // reference.
                    ScaleType = RallaLia.PKM.Extension.ModelEdit.PartsManagement.ScaleType.Reference;
                }
            }
        }

        /// <summary>
        /// Deletes every relationship of the inserting part as child except the primary one.
        /// </summary>
        private void ClearSecondaryAttachmentRelationships()
        {
            Invariant.ObjectNotNull(m_Context, "Context is null.");
            Invariant.ObjectNotNull(m_Context.AttachRelationships, "Attach relationship is null.");
            // The deletions iterate a separate list, not the collection returned by the context.
            List<IAttachRelationship> attachRelationshipsToDelete = new List<IAttachRelationship>(m_Context.AttachRelationships.GetAttachRelationshipsForChild(m_InsertingPart.Part));
            foreach (IAttachRelationship rel in attachRelationshipsToDelete)
            {
                if (rel.Type != AttachRelationshipTypes.Primary)
                {
                    m_Context.AttachRelationships.DeleteAttachRelationship(rel);
                }
            }
        }

        /// <summary>
        /// Attaches the inserting part where the reference part is attached and gives it the
        /// reference's home location; afterwards m_PartToAttachTo must not be null.
        /// </summary>
        private void UpdateAttachmentsWithNewReference(ICollection<IAttachRelationship> relationships)
        {
            IAttachRelationship newRelationship;
            // A reference with no relationships of its own becomes the parent itself, with a
            // primary relationship that uses a new matrix as its relative transform.
            if (relationships.Count == 0)
            {
                m_PartToAttachTo = m_ReferencePart;
                newRelationship = m_Context.AttachRelationships.NewAttachRelationship(
                    AttachRelationshipTypes.Primary, m_InsertingPart.Part,
                    m_PartToAttachTo.Part, m_Context.N3DFactory.PrimitivesFactory.CreateMatrix4x4());
                OnPropertyChanged(new PropertyChangedEventArgs(PartInsertSettings.PartToAttachToProperty));
                // update part local transform
                m_InsertingPart.Part.SetAttachedLocationRelative(newRelationship.RelativeChildTransform, newRelationship.Parent as IPart);
                m_InsertingPart.Part.SetWorldHomeLocation(m_ReferencePart.Part.WorldHomeLocation);
            }
            else
            {
                // Reset so the loop can tell whether it has already met a primary relationship.
                m_PartToAttachTo = null;
                foreach (IAttachRelationship currentReference in relationships)
                {
                    // Temporary relationships are skipped; each other one is recreated with the
                    // same type, parent, relative transform and location, and the event is raised
                    // once per copy.
                    if (currentReference.Type != AttachRelationshipTypes.Temporary)
                    {
                        if (currentReference.Type == AttachRelationshipTypes.Primary)
                        {
                            // Only one primary relationship is allowed, and its parent becomes the
                            // part to attach to.
                            Invariant.Check(m_PartToAttachTo == null,
                                "There is more than one primary relationship for the part.");
                            m_PartToAttachTo = (currentReference.Parent as IPart).AssociatedHierarchyNode;
                        }

                        newRelationship = m_Context.AttachRelationships.NewAttachRelationship(currentReference.Type,
                            m_InsertingPart.Part,
                            currentReference.Parent, currentReference.RelativeChildTransform,
                            currentReference.Location);
                        OnPropertyChanged(new PropertyChangedEventArgs(PartInsertSettings.PartToAttachToProperty));
                        // update part local transform
                        m_InsertingPart.Part.SetAttachedLocationRelative(newRelationship.RelativeChildTransform,
                            newRelationship.Parent as IPart);
                        // The child of each relationship is the reference part, so its home
                        // location is copied each time.
                        m_InsertingPart.Part.SetWorldHomeLocation((currentReference.Child as IPart).WorldHomeLocation);
                    }
                }
            }

            // Fails when the reference has relationships but none of them is a non-temporary
            // primary one.
            Postcondition.ObjectNotNull(m_PartToAttachTo, "m_PartToAttachTo");
        }

        /// <summary>
        /// The setter moves the primary relationship to a new parent; the value must not be null
        /// because its Part is read.
        /// </summary>
        public IHierarchyPartNode PartToAttachTo
        {
            get { return m_PartToAttachTo; }
            set
            {
                // The primary relationship is deleted and recreated with the same type, child and
                // location but the new parent.
                IAttachRelationship oldRelationship = m_Context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(m_InsertingPart.Part);
                m_Context.AttachRelationships.DeleteAttachRelationship(oldRelationship);
                m_PartToAttachTo = value;
                IAttachRelationship newRelationship = m_Context.AttachRelationships.NewAttachRelationship(
                    oldRelationship.Type, oldRelationship.Child, m_PartToAttachTo.Part, oldRelationship.Location);
                m_InsertingPart.Part.SetAttachedLocationRelative(newRelationship.RelativeChildTransform, newRelationship.Parent as IPart);
                // update the position of the inserting part
                IMatrix4x4 newTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                // New home location: the new relative child transform combined with the new
                // parent's home location.
                newTransform.AddTransform(newRelationship.RelativeChildTransform);
                newTransform.AddTransform(m_PartToAttachTo.Part.WorldHomeLocation);
                m_InsertingPart.Part.SetWorldHomeLocation(newTransform);
                OnPropertyChanged(new PropertyChangedEventArgs(PartInsertSettings.PartToAttachToProperty));
            }
        }

        /// <summary>
        /// Read from and written to the primary relationship in the context, not a field, so it
        /// always matches the relationship.
        /// </summary>
        public string AttachLocationName
        {
            get { return m_Context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(m_InsertingPart.Part).Location; }
            set
            {
                IAttachRelationship oldRelationship = m_Context.PrimaryAttachRelationships.GetPrimaryRelationshipByChild(m_InsertingPart.Part);
                // A changed name replaces the primary relationship; its parent is m_PartToAttachTo
                // and its relative transform is kept.
                if (value != oldRelationship.Location)
                {
                    m_Context.AttachRelationships.DeleteAttachRelationship(oldRelationship);
                    // An empty name uses the overload without a location.
                    if (value != string.Empty)
                    {
                        m_Context.AttachRelationships.NewAttachRelationship(oldRelationship.Type,
                        m_InsertingPart.Part, m_PartToAttachTo.Part, oldRelationship.RelativeChildTransform,
                        value);
                    }
                    else
                    {
                        m_Context.AttachRelationships.NewAttachRelationship(oldRelationship.Type,
                        m_InsertingPart.Part, m_PartToAttachTo.Part, oldRelationship.RelativeChildTransform);
                    }
                }
                // Raised even when the name did not change.
                OnPropertyChanged(new PropertyChangedEventArgs(PartInsertSettings.AttachLocationNameProperty));
            }
        }      

        public IHierarchyPartNode InsertingPart
        {
            get { return m_InsertingPart; }
        }

        /// <summary>
        /// Plain storage with no side effects, unlike the setters above.
        /// </summary>
        public IHierarchyPartNode PreviouseParentPart
        {
            get { return m_PreviousParentPart; }
            set { m_PreviousParentPart = value; }
        }

        public string PreviouseLocationName
        {
            get { return m_PreviousLocationName; }
            set { m_PreviousLocationName = value; }
        }

        public IMatrix4x4 PreviousHomeLocation
        {
            get { return m_PreviousHomeLocation; }
            set { m_PreviousHomeLocation = value; }
        }

        public IMatrix4x4 PreviousRelativeChildTransform
        {
            get { return m_PreviousRelativeChildTransform; }
            set { m_PreviousRelativeChildTransform = value; }
        }
        #region INotifyPropertyChanged Members
        /// <summary>
        /// PropertyChanged is null while nobody has subscribed, so the event is raised only when it
        /// has handlers.
        /// </summary>
        private void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
