/*
 * Supplies the objects that a property grid shows for constraints, frame settings and labels,
 * along with the converters, descriptor and tab that control how the grid renders them.
 * ConstraintProperties copies one or more constraints when it is built and works out its name,
 * type, parts, animation name and source configuration once. GetProperties then hides or shows
 * rows depending on whether the shared type is Animated. Frame holds a width, a height and a
 * sizing mode; FramePropertyConverter turns it to and from the mode text while carrying the last
 * size it saw, and FramePropertyTab lists its properties through FramePropertyDescriptor, which
 * makes Width and Height read-only in AutoFit mode. Label writes edited values back into hierarchy
 * part nodes, and Labels is an ArrayList whose own members are hidden from the grid.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using HierarchyManagement = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

using RallaLia.PKM.UserInterface.PropertyGrid;




using Diagnostics = RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement;
using Microsoft.Win32;

namespace RallaLia.PKM.JulietApplication.UserInterface.PropertiesObject
{
    #region ConstraintProperties

    /// <summary>
    /// This class defines a set of constraint properties that can be modified by the user.
    /// </summary>
    public class ConstraintProperties : GlobalizedPropertyObject
    {
        #region Nested classes

        /// <summary>
        /// Read-only pair of part names, shown as one expandable row for a single physical
        /// constraint; the internal constructor fixes both names and they cannot change afterwards.
        /// </summary>
        [TypeConverter(typeof(RallaLia.PKM.UserInterface.PropertyGrid.TypeConverters.ObjectConverter))]
        public class ConstraintPartsList : GlobalizedPropertyObject
        {
            #region Private variables...

            private string m_PartA;
            private string m_PartB;

            #endregion

            #region Public properties...

            /// <summary>
            /// Filled from the originally constrained part's name by DeterminePartsList; display
            /// names "1" and "2" with orders 0 and 1 list the pair in that order.
            /// </summary>
            [GlobalizedDisplayName("1")]
            [GlobalizedCategory(PropertyCategory)]
            [GlobalizedDescription("First part that makes up the constraint.")]
            [Order(0)]
            public string PartA
            {
                get
                {
                    return m_PartA;
                }
            }

            /// <summary>
            /// Second entry of the pair, filled from the static part's name.
            /// </summary>
            [GlobalizedDisplayName("2")]
            [GlobalizedCategory(PropertyCategory)]
            [GlobalizedDescription("Second part that makes up the constraint.")]
            [Order(1)]
            public string PartB
            {
                get
                {
                    return m_PartB;
                }
            }

            #endregion

            #region Public methods...

            /// <summary>
            /// Override to.string to return something meaningful
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                // Gives the text of the collapsed row; for example, parts "PartX" and "PartY"
                // yield "PartX, PartY".
                return string.Format(StringRepresentationFormat, PartA, PartB);
            }

            #endregion

            #region Ctor...

            /// <summary>
            /// Both names are checked for null and for emptiness before either field is set.
            /// </summary>
            internal ConstraintPartsList(string partA, string partB)
            {
                Diagnostics.Precondition.ArgumentNotNull(partA, "partA");
                Diagnostics.Precondition.ArgumentNotEmpty(partA, "partA");

                Diagnostics.Precondition.ArgumentNotNull(partB, "partB");
                Diagnostics.Precondition.ArgumentNotEmpty(partB, "partB");

                m_PartA = partA;
                m_PartB = partB;
            }

            #endregion

            #region Constants...

            /// <summary>
            /// Shared by all instances; placeholder 0 takes PartA and placeholder 1 takes PartB.
            /// </summary>
            private static string StringRepresentationFormat = "{0}, {1}";

            #endregion
        }

        #endregion
        #region Constants

        /// <summary>
        /// Category shared by every row of both the outer object and the nested parts list.
        /// </summary>
        private const string PropertyCategory = "Constraints";

        /// <summary>
        /// GetProperties matches these names against PropertyDescriptor.Name, so each one must
        /// equal the C# name of the property it filters; "Parts", "Type" and "Animation" also serve
        /// as display names.
        /// </summary>
        private const string PartsProperty = "Parts";
        private const string PartsPropertyDescription = "Parts that make up the constraint.";

        private const string PartAProperty = "1";
        private const string PartAPropertyDescription = "First part that makes up the constraint.";

        private const string PartBProperty = "2";
        private const string PartBPropertyDescription = "Second part that makes up the constraint.";

        private const string NameProperty = "Name";
        private const string NamePropertyDescription = "The name of the constraint.";

        private const string TypeProperty = "Type";
        private const string TypePropertyDescription = "Whether the constraint is of type Animated, Bolt, Hinge or Movement.";

        private const string AnimationProperty = "Animation";
        private const string AnimationPropertyDescription = "The animation associated with the constraint.";

        /// <summary>
        /// Here the display text and the property name differ: the row reads "Source
        /// Configuration", while filtering has to use ConfigurationPropertyName, "Configuration".
        /// </summary>
        private const string ConfigurationProperty = "Source Configuration";
        private const string ConfigurationPropertyName = "Configuration";
        private const string ConfigurationPropertyDescription = "The source configuration containing the animation.";

        private const string AnimatedPartsPropertyName = "AnimatedParts";
        private const string AnimatedPartsPropertyDescription = "Parts that make up the constraint.";

        #endregion
        #region Private variables

        /// <summary>
        /// Null when the constraints do not all share one type, or when there are none.
        /// </summary>
        private ConstraintType? m_ConstraintType;

        private string m_Name;

        private string m_AnimationName;

        private string m_SourceConfiguration;

        /// <summary>
        /// Own copy of the caller's sequence, so later changes to that collection do not reach it;
        /// the list is copied, not the constraints. Every Determine method reads from it.
        /// </summary>
        private List<IConstraint> m_Constraints;

        /// <summary>
        /// Set only for a single physical constraint; null otherwise.
        /// </summary>
        private ConstraintPartsList m_ConstraintPartsList;

        /// <summary>
        /// Names of the moving and constrained parts, filled only for a single animated constraint;
        /// otherwise null, which the AnimatedParts getter turns into an empty array.
        /// </summary>
        private List<string> m_AnimatedParts;

        /// <summary>
        /// Built from the knowledge object's file path in the constructors and used to load
        /// animations and configuration properties.
        /// </summary>
        private FileFinder m_FileFinder;        
        private IKnowledgeObjectContext m_Context;

        #endregion
        #region Ctor

        /// <summary>
        /// The field assignments must come before the Determine calls, because
        /// DetermineAnimationName and DetermineSourceConfiguration use m_Context and m_FileFinder.
        /// An empty sequence is accepted and gives an empty name, a null type, null parts, and an
        /// empty animation and configuration.
        /// </summary>
        public ConstraintProperties(IEnumerable<IConstraint> constraints, IKnowledgeObjectContext context)
        {
            Diagnostics.Precondition.ArgumentNotNull(constraints,"constraints");
            Diagnostics.Precondition.ArgumentNotNull(context, "context");

            m_Constraints = new List<IConstraint>(constraints);
            m_Context = context;
            m_FileFinder = new FileFinder(context.KnowledgeObject.KnowledgeObjectFilePath, string.Empty, false);

            DetermineName();
            DeterminePartsList();
            DetermineType();
            DetermineAnimationName();
            DetermineSourceConfiguration();
        }

        /// <summary>
        /// Wraps the constraint in a one-item list, so every Determine step runs exactly as it
        /// would for a one-item selection.
        /// </summary>
        public ConstraintProperties(IConstraint constraint, IKnowledgeObjectContext context)
        {
            Diagnostics.Precondition.ArgumentNotNull(constraint, "constraint");
            Diagnostics.Precondition.ArgumentNotNull(context, "context");

            m_Constraints = new List<IConstraint>();
            m_Constraints.Add(constraint);
            m_Context = context;
            m_FileFinder = new FileFinder(context.KnowledgeObject.KnowledgeObjectFilePath, string.Empty, false);

            DetermineName();
            DeterminePartsList();
            DetermineType();
            DetermineAnimationName();
            DetermineSourceConfiguration();
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Empty when the selection holds more than one constraint; it is captured at construction,
        /// so later renames of the constraint do not show here.
        /// </summary>
        [GlobalizedDisplayName(NameProperty)]
        [GlobalizedCategory(PropertyCategory)]
        [GlobalizedDescription(NamePropertyDescription)]
        [Order(0)]        
        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        /// <summary>
        /// Its value decides in GetProperties which rows appear, the animated ones or the physical
        /// ones; a null value from a mixed or empty selection counts as not animated.
        /// </summary>
        [ReadOnly(true)]
        [GlobalizedDisplayName(TypeProperty)]        
        [GlobalizedCategory(PropertyCategory)]
        [GlobalizedDescription(TypePropertyDescription)]
        [Order(1)]
        public ConstraintType? Type
        {
            get 
            {
                return m_ConstraintType;
            }
        }

        /// <summary>
        /// Visible only when Type is Animated; otherwise GetProperties removes it.
        /// </summary>
        [GlobalizedDisplayName(AnimationProperty)]
        [GlobalizedCategory(PropertyCategory)]
        [GlobalizedDescription(AnimationPropertyDescription)]
        [ReadOnly(true)]
        [Order(2)]
        public string Animation
        {
            get
            {
                return m_AnimationName;
            }
        }

        /// <summary>
        /// Empty when the selection mixes configurations or includes a non-animated constraint;
        /// visible only for Animated.
        /// </summary>
        [ReadOnly(true)]
        [GlobalizedDisplayName(ConfigurationProperty)]
        [GlobalizedCategory(PropertyCategory)]
        [GlobalizedDescription(ConfigurationPropertyDescription)]
        [Order(3)]
        public string Configuration
        {
            get
            {
                return m_SourceConfiguration;
            }
        }

        /// <summary>
        /// Shown only when Type is not Animated, and it may then be null, for example when several
        /// physical constraints are selected.
        /// </summary>
        [ReadOnly(true)]
        [GlobalizedDisplayName(PartsProperty)]
        [GlobalizedCategory(PropertyCategory)]
        [GlobalizedDescription(PartsPropertyDescription)]
        [Order(4)]
        public ConstraintPartsList Parts
        {
            get 
            {
                return m_ConstraintPartsList;
            }
        }

        /// <summary>
        /// Shares the display name "Parts" and order 4 with Parts; GetProperties keeps exactly one
        /// of the two, so the grid shows a single "Parts" row whatever the type.
        /// </summary>
        [GlobalizedCategory(PropertyCategory)]
        [GlobalizedDisplayName(PartsProperty)]       
        [Order(4)]
        [GlobalizedDescription(AnimatedPartsPropertyDescription)]
        [ReadOnly(true)]
        public string[] AnimatedParts
        {
            get
            {
                // ToArray returns a new array on each call, so callers cannot change the stored
                // list; a null list becomes an empty array.
                if (m_AnimatedParts != null)
                {
                    return m_AnimatedParts.ToArray();
                }
                else
                {
                    return new string[]{};
                }
            }
        }

        /// <summary>
        /// Works in two passes. The first reads the Type row's value to learn whether the selection
        /// is animated. The second copies the base descriptors, dropping Animation, Configuration
        /// and AnimatedParts for a non-animated selection and Parts for an animated one. For
        /// example, a single physical constraint keeps Parts and loses the three animated rows.
        /// </summary>
        protected override PropertyDescriptorCollection GetProperties(Attribute[] attributes, bool noCustomeTypeDesc)
        {
            PropertyDescriptorCollection pdc = base.GetProperties(attributes, noCustomeTypeDesc);
            bool animatedConstraint = false;

            foreach (PropertyDescriptor pd in pdc)
            {
                if (pd.Name == TypeProperty)
                {
                    // The nullable value comes back boxed, so a null type fails the is test and
                    // the selection counts as non-animated; the getter is called twice here.
                    if (pd.GetValue(this) is ConstraintType && (ConstraintType)pd.GetValue(this) == ConstraintType.Animated)
                    {
                        animatedConstraint = true;
                    }
                }
            }



            // by default show all fields
            List<PropertyDescriptor> listToReturn = new List<PropertyDescriptor>();

            // Rows not named in the cases below, such as Name and Type, fall to the default branch
            // and are always kept.
            foreach (PropertyDescriptor pd in pdc)
            {
                switch (pd.Name)
                {
                    // Inside the switch, continue moves on to the next descriptor of the foreach,
                    // so a skipped row is never added.
                    case AnimationProperty:

                        if (!animatedConstraint)
                        {
                            continue;
                        }
                        listToReturn.Add(pd);
                        continue;

                    case ConfigurationPropertyName:

                        if (!animatedConstraint)
                        {
                            continue;
                        }
                        listToReturn.Add(pd);
                        continue;

                    case AnimatedPartsPropertyName:

                        if (!animatedConstraint)
                        {
                            continue;
                        }
                        listToReturn.Add(pd);
                        continue;

                    case PartsProperty:

                        if (animatedConstraint)
                        {
                            continue;
                        }
                        listToReturn.Add(pd);
                        continue;

                    default:
                        listToReturn.Add(pd);
                        break;
                }
            }

            return new PropertyDescriptorCollection(listToReturn.ToArray());
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Only a single selection has a name; any other count, zero included, gives an empty
        /// string.
        /// </summary>
        private void DetermineName()
        {
            if (m_Constraints.Count == 1)
            {
                IConstraint constraint = m_Constraints[0];
                m_Name = constraint.Name;
            }
            else
            {
                m_Name = string.Empty;
            }
        }

        /// <summary>
        /// For one physical constraint, pairs the originally constrained part with the static part.
        /// For one animated constraint, collects the names of the parts its animation moves or
        /// constrains. A single constraint of neither kind leaves both fields at their initial
        /// null, and any other count sets both to null.
        /// </summary>
        private void DeterminePartsList()
        {
            if (m_Constraints.Count == 1)
            {
                if (m_Constraints[0] is IPhysicalConstraint)
                {
                    PhysicalConstraint constraint = m_Constraints[0] as PhysicalConstraint;
                    m_ConstraintPartsList =
                        new ConstraintPartsList(constraint.OriginalConstrainedPart.Name, constraint.StaticPart.Name);
                    // Returning here keeps m_AnimatedParts null, so a physical constraint never
                    // carries animated part names.
                    return;
                }

                if (m_Constraints[0] is IAnimatedConstraint)
                {
                    AnimatedConstraint animateConstraint = m_Constraints[0] as AnimatedConstraint;
                    m_AnimatedParts = new List<string>();
                    IEnumerable<IHierarchyPartNode> movingAndConstrainedParts =
                        animateConstraint.Animation.GetMovingAndConstrainedParts();

                    // Names are added in the order the animation reports its parts, and repeated
                    // names are kept.
                    foreach (var part in movingAndConstrainedParts)
                    {
                        m_AnimatedParts.Add(part.Name);
                    }
                }

            }
            else
            {
                m_ConstraintPartsList = null;
                m_AnimatedParts = null;
            }
        }

        /// <summary>
        /// Takes the first constraint's type and keeps it only while every later constraint has the
        /// same type. A single mismatch sets null, and null then stays, because comparing null with
        /// any type counts as unequal. For example, two Animated constraints give Animated, while
        /// Animated followed by any other type gives null; an empty list leaves null.
        /// </summary>
        private void DetermineType()
        {
            m_ConstraintType = null;

            bool controlSet = false;

            foreach (IConstraint constraint in m_Constraints)
            {
                if (!controlSet)
                {
                    m_ConstraintType = new ConstraintType?(constraint.Type);
                    controlSet = true;
                }
                else
                {
                    if (m_ConstraintType != constraint.Type || !m_ConstraintType.HasValue)
                    {
                        m_ConstraintType = null;
                    }
                }
            }
        }

        /// <summary>
        /// Only a single animated constraint gets a name. The animation's own Name is used when it
        /// is not empty. Otherwise the animations of the constraint's configuration are loaded
        /// through ConstraintUtility.GetAnimations and the entry stored under the animation's ID is
        /// taken, with an empty string when that ID is absent.
        /// </summary>
        private void DetermineAnimationName()
        {
            if (m_Constraints.Count == 1)
            {
                if(m_Constraints[0] is IAnimatedConstraint)
                {
                    AnimatedConstraint animateConstraint = m_Constraints[0] as AnimatedConstraint;
                    if (!String.IsNullOrEmpty(animateConstraint.Animation.Name))
                    {
                        m_AnimationName = animateConstraint.Animation.Name;
                    }
                    else
                    {
                        //get animations
                        IDictionary<string, string> animations = ConstraintUtility.GetAnimations(m_Context, m_FileFinder, animateConstraint.ConfigurationId);
                        // Checking ContainsKey before the indexer avoids the KeyNotFoundException
                        // that an IDictionary indexer raises for a missing key.
                        if (animations.ContainsKey(animateConstraint.Animation.ID))
                        {
                            m_AnimationName = animations[animateConstraint.Animation.ID];
                        }
                        else
                        {
                            m_AnimationName = string.Empty;
                        }
                    }
                }
                else
                {
                    m_AnimationName = string.Empty;
                }
            }
            else
            {
                m_AnimationName = string.Empty;
            }
        }

        /// <summary>
        /// Walks all constraints and remembers the first configuration ID it meets. The result is
        /// that configuration's name only when every constraint is animated and shares the ID. A
        /// non-animated constraint or a different ID empties the name and stops the loop, and an
        /// empty list gives an empty name. For example, IDs c1, c1 give the name of c1 (looked up
        /// twice), while c1, c2 give an empty string.
        /// </summary>
        private void DetermineSourceConfiguration()
        {
            string sourceConfigName = string.Empty;
            string sourceConfigId = string.Empty;

            foreach (IConstraint cs in m_Constraints)
            {
                if (cs is IAnimatedConstraint)
                {
                    AnimatedConstraint constraint = cs as AnimatedConstraint;
                    string configId = constraint.ConfigurationId;

                    if (string.IsNullOrEmpty(sourceConfigId))
                    {
                        sourceConfigId = configId;
                    }
                    else if (!sourceConfigId.Equals(configId))
                    {
                        sourceConfigName = string.Empty;
                        break;
                    }

                    ConfigurationProperties props =
                        ConfigurationsListDataLoader.GetConfigurationProperties(m_FileFinder, configId);

                    // A null result for the ID is treated as a broken invariant rather than as an
                    // empty name.
                    Diagnostics.Invariant.ObjectNotNull(props, "configuration");

                    sourceConfigName = props.Name;
                }
                else
                {
                    sourceConfigName = string.Empty;
                    break;
                }
            }

            m_SourceConfiguration = sourceConfigName;
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Re-exposes the inherited IsFixed through a string-typed property: the getter returns the
    /// text form of the inherited value, and the setter passes the string on to the inherited
    /// member.
    /// </summary>
    public class FixableCallout : Callout
    {
        public string IsFixed
        {
            get { return base.IsFixed.ToString(); }
            set { base.IsFixed = value; }
        }
        /// <summary>
        /// Passes the callouts and both managers straight to Callout and adds no state of its own.
        /// </summary>
        public FixableCallout(IEnumerable<ICallout> callouts, ICalloutManager calloutManager, CalloutStyleManager calloutStyleManger)
            : base(callouts, calloutManager, calloutStyleManger)
        {

        }
    }

    #region Frame

    /// <summary>
    /// Size settings for publishing, shown in a grid through FramePropertyConverter; Width and
    /// Height keep their values in both modes but become read-only while the mode is AutoFit.
    /// </summary>
    [TypeConverter(typeof(FramePropertyConverter))]
    public class Frame
    {
        #region Fields
        private int m_FrameWidth = DefaultFrameWidth;
        private int m_FrameHeight = DefaultFrameHeight;
        private FrameSize m_Frame = DefaultFrameSize;

        private const int DefaultFrameWidth = 100;
        private const int DefaultFrameHeight = 100;
        /// <summary>
        /// Never assigned, so it holds default(FrameSize), the first member, AutoFit; a Frame built
        /// without arguments is therefore 100 by 100 in AutoFit mode.
        /// </summary>
        private static readonly FrameSize DefaultFrameSize;
        #endregion

        #region Enums

        public enum FrameSize
        { 
            AutoFit,
            Specified
        }
        #endregion

        #region Properties
        /// <summary>
        /// No range check is made: any int, including zero or a negative number, is stored as
        /// given.
        /// </summary>
        [DefaultValue(DefaultFrameWidth)]
        [Category("Publish")]
        public int Width
        {
            get
            {
                return m_FrameWidth;
            }
            set
            {
                m_FrameWidth = value;
            }
        }
        [DefaultValueAttribute(DefaultFrameHeight)]
        [Category("Publish")]
        public int Height
        {
            get
            {
               return m_FrameHeight;
            }
            set
            {
                m_FrameHeight = value;
            }
        }
        /// <summary>
        /// Hidden from listing, yet marked RefreshProperties.All, so a mode change makes the grid
        /// query every property again and pick up the new read-only state of Width and Height.
        /// </summary>
        [Category("Publish")]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        public FrameSize FrameSizeConfiguration
        {
            get
            {
                return m_Frame;
            }
            set
            {
                m_Frame = value;
            }
        }
        /// <summary>
        /// True only in AutoFit mode; FramePropertyDescriptor.IsReadOnly reads it for Width and
        /// Height.
        /// </summary>
        [Browsable(false)]
        public bool WidthHeightReadOnly
        {
            get
            {
                if (this.m_Frame == Frame.FrameSize.AutoFit)
                {
                    return true;
                }
                else { return false; }
            }
        }
        #endregion

        #region Ctor
        public Frame()
        {
        }
        /// <summary>
        /// Stores the values without validation; FramePropertyConverter.ConvertFrom uses this
        /// constructor to rebuild a Frame from the cached size and the parsed mode.
        /// </summary>
        public Frame(int width, int height, FrameSize frameConfiguration)
        {
            this.m_FrameWidth = width;
            this.m_FrameHeight = height;
            this.m_Frame = frameConfiguration;
        }
        #endregion
    }
    #endregion

    #region FrameConverter
    /// <summary>
    /// Keeps a private Frame as a cache of the last size it formatted, so text coming back from the
    /// grid can be turned into a whole Frame; the cache lives as long as the converter instance.
    /// </summary>
    public class FramePropertyConverter : ExpandableObjectConverter
    {
        private Frame m_CurrentProperties = new Frame();

        public FramePropertyConverter()
        { 
        }

        // standard values
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Enabling standard values lets the grid offer the names from GetStandardValues as
            // choices.
            return true;
        }
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // These names match the FrameSize member names, which ConvertFrom compares against
            // with exact, case-sensitive string equality.
            return new TypeConverter.StandardValuesCollection(new string[] { "AutoFit", "Specified" });
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(Frame))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Formatting a Frame as text has a side effect: its width and height are copied into the
        /// cache before the mode name is returned. For example, a 300 by 200 Specified frame yields
        /// "Specified" and leaves the cache at 300 by 200.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context,CultureInfo culture,object value,Type destinationType)
        {
            object returnObject = null;

            if (destinationType == typeof(string) && value is Frame)
            {
                Frame frameConfiguration = (Frame)value;
                m_CurrentProperties.Height = frameConfiguration.Height;
                m_CurrentProperties.Width = frameConfiguration.Width;
                returnObject = frameConfiguration.FrameSizeConfiguration.ToString();
            }
            else
            {
                returnObject = base.ConvertTo(context, culture, value, destinationType);
            }

            return returnObject;
        }

        /// <summary>
        /// Strings are accepted in addition to whatever the base converter accepts.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            bool returnValue = false;

            if (sourceType == typeof(string))
            {
                returnValue = true;
            }

            if (!base.CanConvertFrom(context, sourceType))
            {
                return returnValue;
            }

            return true;
        }

        /// <summary>
        /// Builds a new Frame from the cached size and the mode named by the text; if no Frame has
        /// been formatted yet, the size is the default 100 by 100. Text other than the two names
        /// throws ArgumentException, and a value that is not a string yields null without reaching
        /// the base converter.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object returnValue = null;

            if (value is string)
            {
                string frameConfigurationString = (string)value;

                Frame frameConfigurationReturnObj = null;

                if (frameConfigurationString == Frame.FrameSize.AutoFit.ToString())
                { 
                    frameConfigurationReturnObj =
                        new Frame(m_CurrentProperties.Width,m_CurrentProperties.Height, Frame.FrameSize.AutoFit);
                }
                else if (frameConfigurationString == Frame.FrameSize.Specified.ToString()) 
                {
                    frameConfigurationReturnObj =
                        new Frame(m_CurrentProperties.Width, m_CurrentProperties.Height, Frame.FrameSize.Specified);
                }
                else 
                { 
                    throw new ArgumentException("Frame configuration must be either 'AutoFit' or 'Specified'."); 
                }
                returnValue = frameConfigurationReturnObj;
            }
            return returnValue;
        }
    }
    #endregion

    #region FramePropertyDescriptor
    /// <summary>
    /// Describes one reflected property of a component for FramePropertyTab: it reads the category,
    /// description, editor and selected attributes from the PropertyInfo, and reads and writes
    /// values by reflection.
    /// </summary>
    public class FramePropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Component given at construction; only IsReadOnly consults it, while GetValue and
        /// SetValue act on the component passed to them.
        /// </summary>
        protected object m_TargettedObject;
        protected PropertyInfo m_PropertyInfo;

        private static readonly string DescriptorTitle = "General";

        public override string Category
        {
            get
            {
                // The first CategoryAttribute found wins, inherited ones included; without one,
                // the row is placed under "General".
                object[] attributes = m_PropertyInfo.GetCustomAttributes(typeof(CategoryAttribute), true);

                if (attributes.Length > 0)
                {
                    return ((CategoryAttribute)attributes[0]).Category;
                }
                else
                { 
                    return DescriptorTitle;
                }
            }
        }

        public override string Description
        {
            get
            {
                // Null when the property has no DescriptionAttribute.
                object[] attributes = m_PropertyInfo.GetCustomAttributes(typeof(DescriptionAttribute),true);

                if (attributes.Length > 0)
                {
                    return ((DescriptionAttribute)attributes[0]).Description;
                }
                else
                { 
                    return null;
                }
            }
        }
        
        public override bool IsBrowsable
        {
            get
            {
                // Only a property named exactly "DontShow" is hidden here. Browsable(false) is not
                // read, so hiding such properties depends on the attribute filter in
                // FramePropertyTab.GetProperties.
                bool returnValue = true;
                
                if (m_PropertyInfo.Name.Equals("DontShow"))
                {
                    returnValue = false;
                }
                return returnValue;
            }
        }

        public override Type ComponentType
        {
            get 
            {
                return m_PropertyInfo.DeclaringType;
            }
        }

        /// <summary>
        /// Width and Height of a Frame follow WidthHeightReadOnly, so they lock in AutoFit mode;
        /// any other property is read-only exactly when it has no setter, WidthHeightReadOnly
        /// itself for example.
        /// </summary>
        public override bool IsReadOnly
        {
            get 
            {
                // determine our return value
                bool readOnlyValue = false;
                // if the propertyName is "Width" or "Height" we need to check the ReadOnly value elsewhere in "Frame" class
                if (m_TargettedObject is Frame && m_PropertyInfo.Name.Equals("Width")) 
                { 
                    readOnlyValue = ((Frame)(this.m_TargettedObject)).WidthHeightReadOnly;
                }
                else if (m_TargettedObject is Frame && m_PropertyInfo.Name.Equals("Height")) 
                { 
                    readOnlyValue = ((Frame)(this.m_TargettedObject)).WidthHeightReadOnly;
                }
                else 
                { 
                    readOnlyValue = !m_PropertyInfo.CanWrite; 
                }
                return readOnlyValue;
            }
        }

        public override Type PropertyType
        {
            get 
            {
                return m_PropertyInfo.PropertyType;
            }
        }

        /// <summary>
        /// Named after the reflected property and seeded with the default category attribute; the
        /// Category override above still takes the category from the PropertyInfo.
        /// </summary>
        public FramePropertyDescriptor(object component,PropertyInfo propertyInfo)
            :base(propertyInfo.Name,new Attribute[] {CategoryAttribute.Default})
        {
            m_TargettedObject = component;
            m_PropertyInfo = propertyInfo;
        }

        public override bool CanResetValue(object component)
        {
            return true;
        }
        public override object GetValue(object component)
        {
            return m_PropertyInfo.GetValue(component, null);
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component,object value)
        {
            m_PropertyInfo.SetValue(component,value,null);
        }

        /// <summary>
        /// Returning false means no value is reported as differing from its default.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        /// <summary>
        /// Looks for an EditorAttribute whose base type name equals the requested base type's
        /// assembly-qualified name and creates that editor by reflection; a name written in any
        /// other form does not match, and the base lookup is used instead.
        /// </summary>
        public override object GetEditor(System.Type editorBaseType)
        {
            object[] attributes = m_PropertyInfo.GetCustomAttributes(typeof(EditorAttribute), true);
            foreach (EditorAttribute attr in attributes)
            {
                if (attr.EditorBaseTypeName == editorBaseType.AssemblyQualifiedName)
                {
                    Type type = Type.GetType(attr.EditorTypeName);
                    return Activator.CreateInstance(type);
                }
            }
            return base.GetEditor(editorBaseType);
        }

        /// <summary>
        /// After the base attributes, copies the property's RefreshProperties and TypeConverter
        /// attributes, so its refresh behaviour and its converter take effect in this tab.
        /// </summary>
        protected override void FillAttributes(System.Collections.IList attributeList)
        {
            object[] attributes;
            // apply attributes of the base class first
            base.FillAttributes(attributeList);

            // check the member attributes of the property
            attributes = m_PropertyInfo.GetCustomAttributes(typeof(RefreshPropertiesAttribute), true);
            foreach (Attribute attr in attributes)
            { 
                attributeList.Add(attr);
            }
            attributes = m_PropertyInfo.GetCustomAttributes(typeof(TypeConverterAttribute), true);
            foreach (Attribute attr in attributes)
            { 
                attributeList.Add(attr);
            }
        }
    }
    #endregion

    #region FramePropertyTab
    /// <summary>
    /// Tab titled "Frame" that lists a component's public properties as FramePropertyDescriptor
    /// rows, filtered by the attributes the caller passes.
    /// </summary>
    public class FramePropertyTab : System.Windows.Forms.Design.PropertyTab
    {
        public override string TabName
        {
            get 
            {
                return "Frame";
            }
        }

        public override System.Drawing.Bitmap Bitmap
        {
            get 
            {
                // A blank 16 by 16 bitmap serves as the tab icon, and a new one is created on each
                // call.
                return new System.Drawing.Bitmap(16, 16);
            }
        }
        public FramePropertyTab()
        {
        }

        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(object component)
        {
            // Null attributes are treated as no filter, so every public property is listed.
            return this.GetProperties(component, null);
        }

        /// <summary>
        /// A property is kept only if it passes every filter attribute. If it has no attribute of
        /// the filter's type, it passes only when the filter is that attribute's default, such as
        /// Browsable(true); otherwise each of its attributes of that type must Match the filter. So
        /// with filter Browsable(true), FrameSizeConfiguration and WidthHeightReadOnly, both marked
        /// Browsable(false), are dropped, while Width and Height pass.
        /// </summary>
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(object component, System.Attribute[] attributes)
        {
            // build a list of PropertyDescriptors on the basis of the specified attribute filter
            PropertyDescriptorCollection filteredList = new PropertyDescriptorCollection(null);

            foreach (PropertyInfo propInfo in component.GetType().GetProperties())
            {
                bool include = true;
                // The empty array used in place of null lets the loop run zero times when no
                // filter is given.
                foreach (Attribute filter in attributes ?? new Attribute[0])
                {
                    Attribute[] attrsToCheck = (Attribute[])propInfo.GetCustomAttributes(filter.GetType(), true);
                    if (attrsToCheck == null || attrsToCheck.Length == 0)
                    {
                        if (filter.IsDefaultAttribute())
                            continue;
                        include = false;
                        break;
                    }
                    // check all the attributes of the property
                    foreach (Attribute attr in attrsToCheck)
                    {
                        if (!filter.Match(attr))
                        {
                            include = false;
                            break;
                        }
                    }
                    if (!include) break;
                }
                if (include)
                {
                    filteredList.Add(new FramePropertyDescriptor(component, propInfo));
                }
            }
            return filteredList;
        }
    }
    #endregion

    #region Label
    /// <summary>
    /// One named label on a set of hierarchy part nodes: the name is fixed and
    /// LabelPropertyConverter shows it as the row text, and editing Value writes the new text to
    /// every node.
    /// </summary>
    [TypeConverter(typeof(LabelPropertyConverter))]
    public class Label : GlobalizedPropertyObject
    {
        #region Private data

        private string m_LabelValue = string.Empty;
        private string m_LabelName = string.Empty;

        private const string DescriptionDescription = "DescriptionDescription";

        /// <summary>
        /// Nodes whose labels change together; the Value setter iterates over this array, so it
        /// must be set before any edit.
        /// </summary>
        private HierarchyManagement.HierarchyPartNode[] m_Nodes;

        #endregion

        #region Public data

        [Browsable(false)]
        public string Description
        {
            get
            {
                return m_LabelName;
            }
        }

        [GlobalizedDisplayNameKeyAttribute("Value")]
        [GlobalizedDescriptionKeyAttribute(DescriptionDescription)]
        [Order(1)]
        [System.Xml.Serialization.XmlAttribute]
        public string Value
        {
            get
            {
                return m_LabelValue.ToString();
            }
            set
            {
                // Each node's label of this name is set before the cached value changes, so if a
                // node throws, m_LabelValue keeps its old value.
                for (int i = 0; i < m_Nodes.Length; i++)
                {
                    HierarchyManagement.HierarchyNodeBase node = m_Nodes.GetValue(i) as HierarchyManagement.HierarchyPartNode;
                    node.Details.Labels.SetByLabelName(m_LabelName, value);
                }

                m_LabelValue = value;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Empty text for the object itself; the converter supplies the label name as the row's
        /// text instead.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Stores the name, value and node array as given, with no checks; the array is kept by
        /// reference, not copied.
        /// </summary>
        public Label(string labelName, string labelValue, HierarchyManagement.HierarchyPartNode[] nodes)
        {
            m_LabelName = labelName;
            m_LabelValue = labelValue;
            m_Nodes = nodes;

        }

    }

    #endregion

    #region LabelPropertyConverter

    /// <summary>
    /// Makes a Label expandable in the grid; as text it shows the label name, so each row reads as
    /// the name with the Value child beneath it.
    /// </summary>
    public class LabelPropertyConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Reports Label as a target in addition to the base converter's targets.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            bool returnValue = false;

            if (destinationType == typeof(Label))
            {
                returnValue = true;
            }

            if (!base.CanConvertTo(context, destinationType))
            {
                return returnValue;
            }

            return true;
        }

        /// <summary>
        /// A Label becomes its Description, that is, the label name; every other value or target
        /// type becomes an empty string without the base converter being consulted.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Label)
            {
                Label propertyLabel = (Label)value;
                return propertyLabel.Description;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Strings are accepted in addition to whatever the base converter accepts.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            bool returnValue = false;

            if (sourceType == typeof(string))
            {
                returnValue = true;
            }

            if (!base.CanConvertFrom(context, sourceType))
            {
                return returnValue;
            }

            return true;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture,object value)
        {
            return false;
        }

    }

    #endregion

    #region Labels
    /// <summary>
    /// ArrayList used as a grid value: the PropertyTab attribute adds a LabelsPropertyTab at
    /// component scope, and the overrides below only hide ArrayList's own members from listing
    /// while passing every call on to the base.
    /// </summary>
    [PropertyTab(typeof(LabelsPropertyTab), PropertyTabScope.Component)]
    [TypeConverter(typeof(LabelsPropertyConverter))]
    public class Labels : ArrayList
    {
        #region ArrayList stuff

        [Browsable(false)]
        public override int Capacity
        {
            get
            {
                return base.Capacity;
            }
            set
            {
                base.Capacity = value;
            }
        }

        [Browsable(false)]
        public override int Count
        {
            get
            {
                return base.Count;
            }
        }

        [Browsable(false)]
        public override bool IsFixedSize
        {
            get
            {
                return base.IsFixedSize;
            }
        }

        [Browsable(false)]
        public override bool IsReadOnly
        {
            get
            {
                return base.IsReadOnly;
            }
        }

        [Browsable(false)]
        public override bool IsSynchronized
        {
            get
            {
                return base.IsSynchronized;
            }
        }

        [Browsable(false)]
        public override object SyncRoot
        {
            get
            {
                return base.SyncRoot;
            }
        }

        [Browsable(false)]
        public override object this[int index]
        {
            get
            {
                return base[index];
            }
            set
            {
                base[index] = value;
            }
        }

        #endregion
    }

    #endregion

    #region LabelsPropertyConverter

    /// <summary>
    /// Makes a Labels list expandable with blank row text, because ConvertTo returns an empty
    /// string for every value and target.
    /// </summary>
    public class LabelsPropertyConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Reports Labels as a target in addition to the base converter's targets.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            bool returnValue = false;

            if (destinationType == typeof(Labels))
            {
                returnValue = true;
            }

            if (!base.CanConvertTo(context, destinationType))
            {
                return returnValue;
            }

            return true;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return string.Empty;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return false;
        }
    }
    #endregion
}
