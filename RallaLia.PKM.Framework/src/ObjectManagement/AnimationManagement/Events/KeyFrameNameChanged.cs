/*
 * Defines a typed event that tells listeners which key frame's name changed. Listeners are held
 * together in one multicast delegate of the nested Delegate type. AddListener and RemoveListener
 * cast the untyped delegate they receive to that type, then add it to or take it out of the field.
 * Invoke casts the untyped argument to Arguments before calling the combined listeners, so a wrong
 * delegate or argument type surfaces as an InvalidCastException.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject.Animations;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
    public class KeyFrameNameChanged : IEvent
    {
        public class Arguments : IEventArgument
        {
            public class Values
            {
                private readonly IKeyFrame m_KeyFrame;

                public Values( IKeyFrame keyFrame )
                {
                    Precondition.ArgumentNotNull( keyFrame, "keyFrame" );

                    m_KeyFrame = keyFrame;
                }

                public IKeyFrame KeyFrame
                {
                    get { return m_KeyFrame; }
                }
            }

            private readonly Values m_Values;

            public Arguments( Values values )
            {

                m_Values = values;
            }

            #region IEventArgument Members

            /// <summary>
            /// Interface callers get the values as object, while direct callers get the typed
            /// Values.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get { return this.ValueObject; }
            }

            public Values ValueObject
            {
                get { return m_Values; }
            }

            #endregion
        }

        public delegate void Delegate( object sender, Arguments arguments );

        private Delegate m_MethodPointers;

        #region IEvent Members

        public void Invoke( object sender, IEventArgument arguments )
        {
            try
            {
                // The field stays null until a listener is added, so calling it without this check
                // would throw.
                if (m_MethodPointers != null)
                    m_MethodPointers( sender, (Arguments)arguments );
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        public void AddListener( System.Delegate delegateObject )
        {
            try
            {
                m_MethodPointers += (Delegate)delegateObject;
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        public void RemoveListener( System.Delegate delegateObject )
        {
            try
            {
                // Removing the last listener sets the field back to null, which Invoke then skips.
                if (m_MethodPointers != null)
                    m_MethodPointers -= (Delegate)delegateObject;
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }
        #endregion
    }
}
