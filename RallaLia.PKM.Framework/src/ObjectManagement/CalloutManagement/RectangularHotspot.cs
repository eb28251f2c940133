using System;
using System.Drawing;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
    /// <summary>
    /// Represents a rectagular hotspot.
    /// </summary>
    internal sealed class RectangularHotspot : Hotspot, IRectangularHotspot
    {
        /// <summary>
        /// A <see cref="EventHandler{EventArgs}">EventHandler</see> that is raised when
        /// the <see cref="Rectangle"/> property has changed.
        /// </summary>
        public event EventHandler<EventArgs<Rectangle, Rectangle>> RectangleChanged;

        /// <summary>
        /// This represents a rectagular area on screen.
        /// </summary>
        private Rectangle m_Rectangle = new Rectangle(0, 0, 5, 5);

        /// <summary>
        /// Instantiates a new <see cref="RectangularHotspot"/> instance.
        /// </summary>
        public RectangularHotspot(Guid id)
            : base(id)
        {
            this.Type = HotspotType.Rectangle;
        }

        /// <summary>
        /// The on screen reactangular area to be converted into a clickable area or hotspot.
        /// </summary>
        /// <value>
        /// Represents the rectangular area of the hotspot.
        /// </value>
        public Rectangle Rectangle
        {
            get
            {
                return m_Rectangle;
            }
            set
            {
                // An empty rectangle is ignored and the previous value stays; the field starts as
                // 5 by 5 at the origin, so the rectangle is never empty.
                if (value == Rectangle.Empty)
                {
                    return;
                }

                this.SetAndRaiseWithModified(value, ref m_Rectangle, RectangleChanged);
            }
        }

        /// <summary>
        /// Creates an identical copy of this <see cref="RectangularHotspot"/>.
        /// </summary>
        /// <returns>
        /// A copy of this <see cref="IHotspot"/> instance.
        /// </returns>
        public override IHotspot Clone()
        {
            // The clone gets a new id, so it is a separate hotspot and never equal to the original
            // by id.
            RectangularHotspot clone = new RectangularHotspot(Guid.NewGuid());
            FillHotspot(clone);
            // Copied after FillHotspot; the setter's change event fires on the clone, not on this
            // instance.
            clone.Rectangle = Rectangle;
            return clone;
        }
    }
}
