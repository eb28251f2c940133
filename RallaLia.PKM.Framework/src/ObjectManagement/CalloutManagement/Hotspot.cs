/*
 * Base for callout hotspots that holds border colour, tooltip, border line width, dash style and
 * rotation, each with its own change event. Every setter sends the new value, its backing field by
 * reference and the matching event delegate to SetAndRaiseWithModified from Modifiable. Events use
 * explicit add/remove accessors over private delegate fields. Delete only notifies subscribers.
 * FillHotspot copies the five styled values onto another hotspot for subclasses implementing
 * Clone.
 */
using System;
using System.Drawing;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Flows.Core;

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
    internal abstract class Hotspot : Modifiable, IHotspot
    {
        /// <summary>
        /// Backing delegate for BorderColorChanged; the public event only adds to or removes from
        /// this field.
        /// </summary>
        private EventHandler<EventArgs<Color?, Color?>> colourChanged;
        private Color? m_BorderColor;

        private EventHandler<EventArgs<string, string>> tooltipChanged;
        private string m_Tooltip;

        private EventHandler<EventArgs<int, int>> borderLineWidthChanged;
        private int m_BorderLineWidth;

        private EventHandler<EventArgs<OutlineDashStyle, OutlineDashStyle>> borderLineStyleChanged;
        private OutlineDashStyle m_BorderLineStyle;

        private EventHandler<EventArgs<double, double>> rotationChanged;
        private double m_Rotation;

        private EventHandler<EventArgs<IHotspot>> deleted;

        public abstract IHotspot Clone();

        /// <summary>
        /// ID is assigned only here; its private setter keeps it fixed for the object's lifetime.
        /// </summary>
        protected Hotspot(Guid id)
        {
            ID = id;
        }

        public event EventHandler<EventArgs<Color?, Color?>> BorderColorChanged
        {
            add { this.colourChanged += value; }
            remove { this.colourChanged -= value; }
        }

        public event EventHandler<EventArgs<string, string>> TooltipChanged
        {
            add { this.tooltipChanged += value; }
            remove { this.tooltipChanged -= value; }
        }

        public event EventHandler<EventArgs<int, int>> BorderLineWidthChanged
        {
            add { this.borderLineWidthChanged += value; }
            remove { this.borderLineWidthChanged -= value; }
        }

        public event EventHandler<EventArgs<OutlineDashStyle, OutlineDashStyle>> BorderLineStyleChanged
        {
            add { this.borderLineStyleChanged += value; }
            remove { this.borderLineStyleChanged -= value; }
        }

        public event EventHandler<EventArgs<double, double>> RotationChanged
        {
            add { this.rotationChanged += value; }
            remove { this.rotationChanged -= value; }
        }

        public event EventHandler<EventArgs<IHotspot>> Deleted
        {
            add { this.deleted += value; }
            remove { this.deleted -= value; }
        }

        public Guid ID { get; private set; }
        /// <summary>
        /// Stays at the enum default unless a derived class assigns it.
        /// </summary>
        public HotspotType Type { get; protected set; }

        public Color? BorderColor
        {
            get { return this.m_BorderColor; }
            // The delegate is read when the setter runs, so handlers added later are not part of
            // this call.
            set { SetAndRaiseWithModified(value, ref this.m_BorderColor, this.colourChanged); }
        }

        public string Tooltip
        {
            get { return this.m_Tooltip; }
            set { SetAndRaiseWithModified(value, ref this.m_Tooltip, this.tooltipChanged); }
        }

        public int BorderLineWidth
        {
            get { return this.m_BorderLineWidth; }
            set { SetAndRaiseWithModified(value, ref this.m_BorderLineWidth, this.borderLineWidthChanged); }
        }

        public OutlineDashStyle BorderLineStyle
        {
            get { return this.m_BorderLineStyle; }
            set { SetAndRaiseWithModified(value, ref this.m_BorderLineStyle, this.borderLineStyleChanged); }
        }

        public double Rotation
        {
            get { return this.m_Rotation; }
            set { SetAndRaiseWithModified(value, ref this.m_Rotation, this.rotationChanged); }
        }

        /// <summary>
        /// Plain auto-property: no change event, and FillHotspot does not copy it.
        /// </summary>
        public ILink Link { get; set; }

        /// <summary>
        /// Raises Deleted only; removing the hotspot from any collection is left to subscribers.
        /// </summary>
        public void Delete()
        {
            // Without this check, raising with no subscribers would throw a
            // NullReferenceException.
            if (this.deleted != null)
                this.deleted(this, new EventArgs<IHotspot>(this));
        }

        protected virtual void FillHotspot(IHotspot other)
        {
            // Skips a null target and copying onto itself.
            if (other == null || other == this)
                return;

            // Goes through the target's public setters, so the target raises its own change
            // events; ID, Type and Link are not copied.
            other.BorderColor = this.BorderColor;
            other.Tooltip = this.Tooltip;
            other.BorderLineWidth = this.BorderLineWidth;
            other.BorderLineStyle = this.BorderLineStyle;
            other.Rotation = this.Rotation;
        }
    }
}
