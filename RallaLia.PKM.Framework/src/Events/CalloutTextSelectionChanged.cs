using RallaLia.PKM.Events;
using System;
using System.Drawing;


namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This is the event raised by views to indicate that the text selection offered by the
    /// users has changed. The Text formatting options selected by the user need to be
    /// to be applied on the callout.
    /// </summary>
    public class CalloutTextSelectionChanged : IEvent
    {
        /// <summary>
        /// Listeners must match this delegate exactly; AddListener casts the incoming
        /// System.Delegate to it and throws InvalidCastException for any other delegate type, even
        /// one with the same signature.
        /// </summary>
        public delegate void Delegate(object sender, Arguments arguments);
        private Delegate m_MethodPointers;


        /// <summary>
        /// The argument is cast to Arguments before any listener runs, so a wrong argument type
        /// throws InvalidCastException and no listener is called. With no listeners the cast is
        /// skipped and nothing happens.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                //Invoke all the methods registered with the delegator
                if (m_MethodPointers != null)
                    m_MethodPointers(sender, (Arguments)arguments);
            }
            catch (InvalidCastException)
            {
                //Generate the invalid cast exception and allow the invoker to
                //catch the exception and clean up as required.
                throw;
            }
        }

        /// <summary>
        /// Adding the same handler twice makes it run twice per Invoke; each RemoveListener call
        /// removes one occurrence.
        /// </summary>
        public void AddListener(System.Delegate delegateObject)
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

        #region IEvent Members

        /// <summary>
        /// Removing a handler that was never added leaves the list unchanged. Removing the last
        /// handler sets the field back to null.
        /// </summary>
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                if (m_MethodPointers != null)
                    m_MethodPointers -= (Delegate)delegateObject;
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Arguments will contain the Font, TextColor and IsBulleted parameters
        /// returned from the UiC.
        /// </summary>
        public class Arguments : IEventArgument
        {
            /// <summary>
            /// Null is accepted here, so listeners must handle a null ValueObject.
            /// </summary>
            private Values m_Values;
            public Arguments(Values values)
            {
                m_Values = values;
            }

            #region IEventArgument Members

            /// <summary>
            /// Explicit implementation so callers holding only IEventArgument still get the Values
            /// object, typed as object.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get
                {
                    return ValueObject;
                }
            }

            #endregion

            public Values ValueObject
            {
                get
                {
                    return m_Values;
                }
            }

            public class Values
            {
                /// <summary>
                /// The Font is stored by reference, not copied, so the sender and every listener
                /// share one instance; disposing it in one place affects all of them.
                /// </summary>
                private Font m_Font;
                private Color m_TextColor;
                private bool m_IsBulleted;


                public Values(Font font, Color textColor, bool isBulleted)
                {
                    m_Font = font;
                    m_TextColor = textColor;
                    m_IsBulleted = isBulleted;
                }

                /// <summary>
                /// The Font of the text selected by the user.
                /// </summary>
                public Font Font
                {
                    get
                    {
                        return m_Font;
                    }
                }

                /// <summary>
                /// The text color of the text selected by the user.
                /// </summary>
                public Color TextColor
                {
                    get
                    {
                        return m_TextColor;
                    }
                }

                /// <summary>
                /// Indicates whether the selected text is bulleted or not.
                /// </summary>
                public bool IsBulleted
                {
                    get
                    {
                        return m_IsBulleted;
                    }
                }
            }
        }
    }
}
