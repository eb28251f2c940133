/*
 * Wraps one link, with its part name and animation or snapshot name, as an object for a property
 * grid. Its read-only properties are numbered 1 to 9 by Order attributes and carry display names,
 * categories and descriptions. Several properties mean something for only one link type: page
 * target for web-style links, configuration for MPC links, and animation length, animation name
 * and snapshot name for animation or snapshot links. GetProperties takes the base descriptor set
 * and drops those that don't apply to the wrapped link's type, so the grid shows only the relevant
 * rows. The getters also return empty strings for types they don't cover.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.UserInterface.PropertyGrid;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    public class LinkProperties : GlobalizedPropertyObject
    {
        /// <summary>
        /// Display names and category passed to the Globalized attributes; they are what the grid
        /// shows, not the property names.
        /// </summary>
        private const string LinkCategory = "Link";
        private const string LinkTarget = "Target";
        private const string LinkName = "Name";
        private const string LinkDetails = "Page Target";
        private const string LinkPart = "Associated Part";
        private const string LinkAnimationLength = "Transition Length";
        private const string LinkConfiguration = "Model Configuration";
        private const string LinkAnimationName = "Animation Name";
        private const string LinkSnapshotName = "Snapshot Name";
        private const string LinkTypeName = "Type";
        
        /// <summary>
        /// These must equal the C# property names exactly, since GetProperties matches them against
        /// PropertyDescriptor.Name; renaming a property without updating its string stops it from
        /// being filtered.
        /// </summary>
        private const string PageTargetText = "PageTarget";
        private const string ConfigurationText = "Configuration";
        private const string AnimationLengthText = "AnimationLength";
        private const string AnimationNameText = "AnimationName";
        private const string SnapshotNameText = "SnapshotName";
        
        private const string TargetDescription = "Item to launch.";
        private const string NameDescription = "The name of the link.";
        private const string DetailsDescription = "The target of the item specified in the Target property.";
        private const string PartDescription = "The part containing this link.";
        private const string AnimationLengthDescription = "The animation length.";
        private const string ConfigurationDescription = "The configuration to load in the linked model file.";
        private const string AnimationNameDescription = "The animation name.";
        private const string SnapshotNameDescription = "The snapshot name.";
        private const string LinkTypeDescription = "The type of the link.";
        /// <summary>
        /// Page target reported for link types not matched in PageTarget, meaning the target opens
        /// in a new unnamed window.
        /// </summary>
        private const string DefaultPageTarget = "_blank";
        
        // Descriptions that are returned by the property grid when this object is selected
        private const string PlayAnimationDisplay = "Play animation";
        private const string DisplaySnapshotDisplay = "Display snapshot";
        private const string DefaultDisplay = "Open external link";

        /// <summary>
        /// One decimal place, so a length of 2 shows as "2.0" and 1.5 as "1.5".
        /// </summary>
        private const string AnimationLengthFormat = "0.0";

        private ILink m_Link;

        private string m_PartName = string.Empty;
        private readonly string m_AnimationName = string.Empty;
        private readonly string m_SnapshotName = string.Empty;

        [OrderAttribute(1), GlobalizedDisplayName(LinkName), GlobalizedCategory(LinkCategory), GlobalizedDescription(NameDescription)]
        public string Name
        {
            get { return m_Link.Name; }
        }

        [GlobalizedCategory(LinkCategory), Order(2), GlobalizedDisplayName(LinkPart), GlobalizedDescription(PartDescription)]
        public string PartName
        {
            get { return m_PartName; }
        }

        [Order(3), GlobalizedDisplayName(LinkTarget), GlobalizedCategory(LinkCategory), GlobalizedDescription(TargetDescription)]
        public string Target
        {
            get { return m_Link.FileName; }
        }

        // Target for Web pages

        [GlobalizedCategory(LinkCategory), Order(4), GlobalizedDisplayName(LinkDetails), GlobalizedDescription(DetailsDescription)]
        public string PageTarget
        {
            get
            {
                // Snapshot, animation and MPC links have no browser window, so they get an empty
                // string; HTML links report their own target; every other type reports "_blank".
                switch (m_Link.Type)
                {
                    case LinkType.Snapshot:
                    case LinkType.Animation:
                    case LinkType.MPC:
                        return string.Empty;

                    // _self == Load into the same window
                    // _blank == Load into a new unnamed window
                    case LinkType.HTML:
                        // Relies on an HTML-typed link being an HtmlLink instance.
                        return (m_Link as HtmlLink).Target;
                    default:
                        return DefaultPageTarget;
                }
            }
        }

        [GlobalizedCategory(LinkCategory), Order(5), GlobalizedDescription(ConfigurationDescription), GlobalizedDisplayName(LinkConfiguration)]
        public string Configuration
        {
            get
            {
                if (m_Link.Type == LinkType.MPC)
                {
                    // Relies on an MPC-typed link being a ModelLink instance.
                    return (m_Link as ModelLink).ConfigurationTitle;
                }

                return string.Empty;
            }
        }

        [GlobalizedDisplayName(LinkAnimationLength), GlobalizedCategory(LinkCategory), GlobalizedDescription(AnimationLengthDescription), Order(6)]
        public string AnimationLength
        {
            get
            {
                // Only snapshot links carry a length here; the value comes from the SnapshotLink,
                // not from the names given to the constructor.
                if (m_Link.Type == LinkType.Snapshot)
                {
                    return (m_Link as SnapshotLink).AnimationLength.ToString(AnimationLengthFormat);
                }

                return string.Empty;
            }
        }

        [GlobalizedDisplayName(LinkAnimationName), GlobalizedCategory(LinkCategory), Order(7), GlobalizedDescription(AnimationNameDescription)]
        public string AnimationName
        {
            get
            {
                switch (m_Link.Type)
                {
                    case LinkType.Animation:
                        // The name comes from the constructor argument, not from the link itself.
                        return m_AnimationName;

                    default:
                        return string.Empty;
                }
            }
        }

        [Order(8), GlobalizedCategory(LinkCategory), GlobalizedDescription(SnapshotNameDescription), GlobalizedDisplayName(LinkSnapshotName)]
        public string SnapshotName
        {
            get
            {
                switch (m_Link.Type)
                {
                    case LinkType.Snapshot:
                        return m_SnapshotName;

                    default:
                        return string.Empty;
                }
            }
        }

        [GlobalizedCategory(LinkCategory), Order(9), GlobalizedDescription(LinkTypeDescription), GlobalizedDisplayName(LinkTypeName)]
        public string LinkLinkType
        {
            get
            {
                // Only animation and snapshot get their own wording; every other type shows the
                // external-link text.
                switch (m_Link.Type)
                {
                    case LinkType.Animation:
                        return PlayAnimationDisplay;
                    case LinkType.Snapshot:
                        return DisplaySnapshotDisplay;
                    default:
                        return DefaultDisplay;
                }
            }
        }

        /// <summary>
        /// Only link and partName are validated, and partName must also be non-empty; animationName
        /// and snapshotName are stored as given and read only for the matching link type.
        /// </summary>
        public LinkProperties(ILink link, string partName, string animationName, string snapshotName)
        {
            
            Precondition.ArgumentNotNull(link, "ILink");
            Precondition.ArgumentNotNull(partName, "PartName");
            Precondition.ArgumentNotEmpty(partName, "PartName");
            
            m_Link = link;
            m_PartName = partName;
            m_AnimationName = animationName;
            m_SnapshotName = snapshotName;
        }

        /// <summary>
        /// Runs when the grid asks for this object's properties; the filtering here works alongside
        /// the getters' empty-string defaults, so hidden rows would still read as empty if shown.
        /// </summary>
        protected override PropertyDescriptorCollection GetProperties(Attribute[] attributes, bool noCustomeTypeDesc)
        {
            PropertyDescriptorCollection allProps = base.GetProperties(attributes, noCustomeTypeDesc);
            List<PropertyDescriptor> propertiesToUse = new List<PropertyDescriptor>();

            // Each name check is independent; a descriptor is dropped at the first check that
            // fails, and descriptors matching none of the names, such as Name, PartName, Target
            // and LinkLinkType, always pass through.
            foreach (PropertyDescriptor descriptor in allProps)
            {
                //Configuration
                if (descriptor.Name.Equals(ConfigurationText))
                {
                    if (m_Link.Type != LinkType.MPC)
                    {
                        continue;
                    }
                }


                // PAGE TARGET PROPERTY
                if (descriptor.Name.Equals(PageTargetText))
                {
                    // Hidden for exactly the three types PageTarget returns empty for; an HTML
                    // link, for example, keeps the row and shows its own target.
                    if (m_Link.Type == LinkType.MPC ||
                        m_Link.Type == LinkType.Animation ||
                        m_Link.Type == LinkType.Snapshot)
                    {
                        continue;
                    }
                }
                
                // ANIMATION LENGTH PROPERTY
                if (descriptor.Name.Equals(AnimationLengthText))
                {
                    // For a snapshot link, both AnimationLength and SnapshotName are kept, while
                    // AnimationName is removed.
                    if (m_Link.Type != LinkType.Snapshot)
                    {
                        continue;
                    }
                }
                
                //ANIMATION NAME PROPERTY
                if (descriptor.Name.Equals(AnimationNameText))
                {
                    if (m_Link.Type != LinkType.Animation)
                    {
                        continue;
                    }
                }
                // SNAPSHOT NAME PROPERTY
                if (descriptor.Name.Equals(SnapshotNameText))
                {
                    if (m_Link.Type != LinkType.Snapshot)
                    {
                        continue;
                    }
                }

                propertiesToUse.Add(descriptor);
            }

            // The kept descriptors stay in base order; the Order attributes decide how the grid
            // arranges them.
            return new PropertyDescriptorCollection(propertiesToUse.ToArray());
        }
    }
}
