/*
 * Presents one or more callouts to a property grid as a single object. Each readable property asks
 * Common for the value that all callouts share, and each setter passes a change to Apply. Apply
 * writes the change to every callout and then, when a callout manager exists, asks it to apply the
 * changes once. The constructor copies the callouts into a private list, so later changes to the
 * caller's sequence do not alter which callouts are edited. Style is read-only and turns the
 * shared style ID into a display name through the style manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles;
using RallaLia.PKM.UserInterface.PropertyGrid;

namespace RallaLia.PKM.JulietApplication.UserInterface.PropertiesObject
{
    /// <summary>
    /// The format of the selected callouts as the property explorer shows it. A value shows when
    /// all callouts share it; setting a value sets it on every callout and applies the change.
    /// </summary>
    public class Callout : GlobalizedPropertyObject
    {
        private const string FormatCategory = "Format";
        private const string BehaviourCategory = "Behaviour";

        private readonly List<ICallout> m_Callouts;
        private readonly ICalloutManager m_CalloutManager;
        private readonly CalloutStyleManager m_StyleManager;

        public Callout(IEnumerable<ICallout> callouts, ICalloutManager calloutManager, CalloutStyleManager calloutStyleManager)
        {
            Precondition.ArgumentNotNull(callouts, "callouts");
            m_Callouts = new List<ICallout>(callouts);
            // At least one callout is required because Common reads the first element as its
            // reference value.
            Precondition.Check(m_Callouts.Count > 0, "No callout");
            // Either manager may be null; Style and Apply check for that instead of failing.
            m_CalloutManager = calloutManager;
            m_StyleManager = calloutStyleManager;
        }

        [GlobalizedDisplayName("Style")]
        [GlobalizedCategory(FormatCategory)]
        [GlobalizedDescription("The callout style the callouts use.")]
        [Order(0)]
        public string Style
        {
            get
            {
                // When the IDs differ, Common returns null. Mixed styles, a missing style manager
                // or an unknown ID all show an empty name.
                string id = Common(c => c.CalloutStyleID);
                CalloutStyle style;
                if (id != null && m_StyleManager != null && m_StyleManager.AvailableStyles.TryGetValue(id, out style))
                {
                    return style.Name;
                }
                return string.Empty;
            }
        }

        [GlobalizedDisplayName("Fill color")]
        [GlobalizedCategory(FormatCategory)]
        [GlobalizedDescription("The background color of the callout box.")]
        [Order(1)]
        public Color BackgroundColor
        {
            // Mixed fill colors read back as Color.Empty, the default of Color.
            get { return Common(c => c.BackgroundColor); }
            set { Apply(c => c.BackgroundColor = value); }
        }

        [GlobalizedDisplayName("Border color")]
        [GlobalizedCategory(FormatCategory)]
        [GlobalizedDescription("The color of the callout box's border.")]
        [Order(2)]
        public Color BorderColor
        {
            get { return Common(c => c.BorderColor); }
            set { Apply(c => c.BorderColor = value); }
        }

        [GlobalizedDisplayName("Border width")]
        [GlobalizedCategory(FormatCategory)]
        [GlobalizedDescription("The width of the callout box's border.")]
        [Order(3)]
        public int BorderWidth
        {
            // With widths 2, 2 and 3 the grid shows 0, since Common falls back to default(int).
            get { return Common(c => c.BorderWidth); }
            set { Apply(c => c.BorderWidth = value); }
        }

        [GlobalizedDisplayName("Line color")]
        [GlobalizedCategory(FormatCategory)]
        [GlobalizedDescription("The color of the leader line.")]
        [Order(4)]
        public Color LineColor
        {
            get { return Common(c => c.LineColor); }
            set { Apply(c => c.LineColor = value); }
        }

        [GlobalizedDisplayName("Line width")]
        [GlobalizedCategory(FormatCategory)]
        [GlobalizedDescription("The width of the leader line.")]
        [Order(5)]
        public int LineWidth
        {
            get { return Common(c => c.LineWidth); }
            set { Apply(c => c.LineWidth = value); }
        }

        [GlobalizedDisplayName("Acknowledge")]
        [GlobalizedCategory(BehaviourCategory)]
        [GlobalizedDescription("Whether the viewer must acknowledge the callout.")]
        [Order(6)]
        public bool IsAcknowledgeable
        {
            // False shows both when no callout is acknowledgeable and when the callouts disagree.
            get { return Common(c => c.IsAcknowledgeable); }
            set { Apply(c => c.IsAcknowledgeable = value); }
        }

        /// <summary>
        /// "True" when every callout stays fixed on the screen, else "False"; shown by the
        /// callouts that can be fixed.
        /// </summary>
        [Browsable(false)]
        public string IsFixed
        {
            // TrueForAll gives "True" or "False", which bool.Parse in the setter reads back; a mix
            // of fixed and unfixed callouts shows "False".
            get { return m_Callouts.TrueForAll(c => c.IsFixed).ToString(); }
            set
            {
                // Parsing happens before Apply, so a string that is not a boolean throws
                // FormatException before any callout is touched.
                bool isFixed = bool.Parse(value);
                Apply(c => c.SetIsFixed(isFixed, true));
            }
        }

        /// <summary>The value the callouts share, or the type's default when they differ.</summary>
        private T Common<T>(Func<ICallout, T> read)
        {
            // The first callout's value is the reference; the loop compares it with itself again,
            // which does no harm.
            T first = read(m_Callouts[0]);
            foreach (ICallout callout in m_Callouts)
            {
                // EqualityComparer<T>.Default uses the type's own equality, so colors and strings
                // compare by value and null strings compare without throwing.
                if (!EqualityComparer<T>.Default.Equals(read(callout), first))
                {
                    return default(T);
                }
            }
            return first;
        }

        private void Apply(Action<ICallout> change)
        {
            foreach (ICallout callout in m_Callouts)
            {
                change(callout);
            }
            // The manager is told once after all callouts change, not once per callout. With no
            // manager, the values are set on the callouts and no apply call is made.
            if (m_CalloutManager != null)
            {
                m_CalloutManager.ApplyAllCalloutChanges();
            }
        }
    }
}
