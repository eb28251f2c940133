using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
  /// <summary>
  /// Represents an event that should be raised to indicate that the text of a Callout has been changed.
  /// </summary>
  public class CalloutTextChanged : IEvent
  {
    #region IEvent Members

    /// <summary>
    /// The arguments must be CalloutTextChanged.Arguments, or the cast throws before any handler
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
    /// Only a CalloutTextChanged.Delegate is accepted. A handler added twice runs twice.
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
    /// Removing an unregistered handler leaves the list unchanged.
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
    /// Represents the arguments for the CalloutTextChanged event.
    /// </summary>
    public class Arguments : IEventArgument
    {
      /// <summary>
      /// Represents the values of the arguments to be passed for the CalloutTextChanged event.
      /// </summary>
      public class Values
      {
        /// <summary>
        /// Not checked for null.
        /// </summary>
        private ICallout m_Callout;

        /// <summary>
        /// Initializes an instance of CalloutTextChanged.Arguments.Values with the specified Callout.
        /// </summary>
        /// <param name="callout">Callout that its text is changed.</param>
        public Values(ICallout callout)
        {
          m_Callout = callout;
        }

        /// <summary>
        /// Gets the Callout that its text is changed.
        /// </summary>
        public ICallout Callout
        {
          get { return m_Callout; }
        }
      }

      private Values m_Values;

      /// <summary>
      /// Initializes an instance of CalloutTextChanged.Arguments with the specified Values.
      /// </summary>
      /// <param name="values"></param>
      public Arguments(Values values)
      {
        m_Values = values;
      }

      object IEventArgument.ValueObject
      {
        get { return this.ValueObject; }
      }

      /// <summary>
      /// Returns the values (strongly typed) of the arguments to be passed for the CalloutTextChanged event.
      /// </summary>
      public Values ValueObject
      {
        get { return m_Values; }
      }
    }

    /// <summary>
    /// Represents a handler for the CalloutTextChanged event.
    /// </summary>
    /// <param name="sender">CalloutTextChanged event sender.</param>
    /// <param name="arguments">CalloutTextChanged event arguments.</param>
    public delegate void Delegate(object sender, Arguments arguments);

    private Delegate m_MethodPointers;
  }
}
