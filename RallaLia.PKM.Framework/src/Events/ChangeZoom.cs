using System;

using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Camera;

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Event requesting a zoom change about a screen point for a given camera and context.
    /// </summary>
    public class ChangeZoom : IEvent
    {
        /// <summary>
        /// Raising it with no listeners does nothing. A wrong argument type is rethrown as
        /// InvalidCastException.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                if (m_MethodPointers != null) m_MethodPointers(sender, (ChangeZoom.Arguments)arguments);
            }
            catch (System.InvalidCastException) { throw; }
        }

        #region RegisterMethod

        /// <summary>
        /// Only ChangeZoom.Delegate instances can be combined. Any other delegate type fails the
        /// cast and the list is left as it was.
        /// </summary>
        public void AddListener(System.Delegate delegateObject)
        {
            try { m_MethodPointers = (ChangeZoom.Delegate)System.Delegate.Combine(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        /// <summary>
        /// Once the last listener is removed the field returns to null.
        /// </summary>
        public void RemoveListener(System.Delegate delegateObject)
        {
            try { if (m_MethodPointers != null) m_MethodPointers = (ChangeZoom.Delegate)System.Delegate.Remove(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        #endregion

        //Need something to hold the multiple delegates
        public delegate void Delegate(object sender, Arguments arguments);
        private ChangeZoom.Delegate m_MethodPointers;

        //need a class to hold values
        public class Arguments : IEventArgument
        {
            //Constructor
            public Arguments(Values values) { m_Values = values; }

            object IEventArgument.ValueObject { get { return ValueObject; } }

            public Values ValueObject { get { return m_Values; } }

            private Values m_Values;

            /// <summary>
            /// Values are fixed at construction and exposed read-only, so every listener sees the
            /// same request.
            /// </summary>
            public class Values
            {
                private double m_NewZoom;
                private bool m_IsRelative;
                private System.Drawing.Point m_CentrePoint;
                private IKnowledgeObjectContext m_Context;
                private ICamera m_Camera;

                public ICamera Camera { get { return m_Camera; } }

                /// <summary>The new zoom to be achieved</summary>
                public double NewZoom
                {
                    get { return m_NewZoom; }
                }

                ///<summary>If false, we zoom to the specified factor.
                ///If true, we zoom to zoom * specified.
                ///eg: If true, and newZoom is 0.5, halve the current zoom.
                ///If false, and newZoom is 0.5, make a current twice as big.</summary>
                public bool IsRelative
                {
                    get { return m_IsRelative; }
                }

                /// <summary>The centre point of the zoom in screen coords</summary>
                public System.Drawing.Point CentrePoint
                {
                    get { return m_CentrePoint; }
                }

                public IKnowledgeObjectContext Context
                {
                    get { return m_Context; }
                }

                /// <summary>
                /// Nothing is validated. Camera and context may be null, and newZoom is stored as
                /// given, including zero or negative values.
                /// </summary>
                public Values(ICamera camera, double newZoom, bool isRelative, System.Drawing.Point centre, IKnowledgeObjectContext context)
                {
                    m_Camera = camera;
                    // Example: with a current zoom of 2.0, a relative value of 0.5 gives 1.0,
                    // while an absolute value of 0.5 sets the zoom to 0.5.
                    m_NewZoom = newZoom;
                    m_IsRelative = isRelative;
                    m_CentrePoint = centre;
                    m_Context = context;
                }
            }
        }
    }
}
