using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
  /// <summary>
  /// Represents an event that should be raised to change the text of a Callout.
  /// </summary>
  public class ChangeCalloutText : IEvent
  {
    #region IEvent Members

    /// <summary>
    /// The arguments must be ChangeCalloutText.Arguments, or the cast throws before any handler
    /// runs. With no listeners the call does nothing.
    /// </summary>
    public void Invoke(object sender, IEventArgument arguments)
    {
      try
      {
        if (m_MethodPointers != null)
        {
          m_MethodPointers(sender, (Arguments)arguments);
        }
      }
      catch (System.InvalidCastException)
      {
        throw;
      }
    }

    /// <summary>
    /// Only a ChangeCalloutText.Delegate is accepted. Duplicates run once per registration.
    /// </summary>
    public void AddListener(System.Delegate delegateObject)
    {
      try
      {
        m_MethodPointers += (Delegate)delegateObject;
      }
      catch (System.InvalidCastException)
      {
        throw;
      }
    }

    /// <summary>
    /// Removing an unknown handler changes nothing.
    /// </summary>
    public void RemoveListener(System.Delegate delegateObject)
    {
      try
      {
        if (m_MethodPointers != null)
        {
          m_MethodPointers -= (Delegate)delegateObject;
        }
      }
      catch (System.InvalidCastException)
      {
        throw;
      }
    }

    #endregion

    /// <summary>
    /// Represents the arguments for the ChangeCalloutText event.
    /// </summary>
    public class Arguments : IEventArgument
    {
      /// <summary>
      /// Represents the values of the arguments to be passed for the ChangeCalloutText event.
      /// </summary>
      public class Values
      {
        /// <summary>
        /// Unlike CalloutTextChanged, this event is a request and carries the text to apply. Null
        /// and empty text are not rejected.
        /// </summary>
        private string m_Text;
        private ICallout m_Callout;

        /// <summary>
        /// Initialized an instance of ChangeCalloutText.Arguments.Values with the specified Callout and Text.
        /// </summary>
        /// <param name="callout">Callout which needs to change its text.</param>
        /// <param name="text">New text for a Callout.</param>
        public Values(ICallout callout, string text)
        {
          m_Callout = callout;
          m_Text = text;
        }

        /// <summary>
        /// Gets the new text that is going to be set on a Callout.
        /// </summary>
        public string Text
        {
          get { return m_Text; }
        }

        /// <summary>
        /// Gets a Callout which will change its text.
        /// </summary>
        public ICallout Callout
        {
          get { return m_Callout; }
        }
      }

      private Values m_Values;

      /// <summary>
      /// Initializes an instance of ChangeCalloutText.Arguments with the specified Values.
      /// </summary>
      /// <param name="values">Values</param>
      public Arguments(Values values)
      {
        m_Values = values;
      }

      object IEventArgument.ValueObject
      {
        get { return this.ValueObject; }
      }

      /// <summary>
      /// Returns the values (strongly typed) of the arguments to be passed for the ChangeCalloutText event.
      /// </summary>
      public Values ValueObject
      {
        get { return m_Values; }
      }
    }

    /// <summary>
    /// Represents a handler for the ChangeCalloutText event.
    /// </summary>
    /// <param name="sender">ChangeCalloutText event sender.</param>
    /// <param name="arguments">ChangeCalloutText event arguments.</param>
    public delegate void Delegate(object sender, Arguments arguments);

    private Delegate m_MethodPointers;
  }
}
