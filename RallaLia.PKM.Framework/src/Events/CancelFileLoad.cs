using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
  /// <summary>
  /// Represents an event that should be raised to cancel the process of loading a file.
  /// </summary>
  public class CancelFileLoad : IEvent
  {
    #region IEvent Members

    /// <summary>
    /// The arguments must be CancelFileLoad.Arguments, or the cast throws before any handler runs.
    /// With no listeners the call does nothing.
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
    /// Only a CancelFileLoad.Delegate is accepted. A handler added twice runs twice.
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
    /// Removing an unregistered handler changes nothing.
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
    /// Represents the arguments for the CancelFileLoad event.
    /// </summary>
    public class Arguments : IEventArgument
    {
      /// <summary>
      /// Represents the values of the arguments to be passed for the CancelFileLoad event.
      /// </summary>
      public class Values
      {
        /// <summary>
        /// Initializes an instance of CancelFileLoad.Arguments.Values.
        /// </summary>
        public Values()
        {
        }
      }

      /// <summary>
      /// Carries no data. The event is a signal only.
      /// </summary>
      private Values values;

      /// <summary>
      /// Initializes an instance of CancelFileLoad.Arguments with the specified Values.
      /// </summary>
      /// <param name="values">values</param>
      public Arguments(Values values)
      {
        this.values = values;
      }

      object IEventArgument.ValueObject
      {
        get { return this.ValueObject; }
      }

      /// <summary>
      /// Returns the values (strongly typed) of the arguments to be passed for the CancelFileLoad event.
      /// </summary>
      public Values ValueObject
      {
        get { return values; }
      }
    }

    /// <summary>
    /// Represents a handler for the CancelFileLoad event.
    /// </summary>
    /// <param name="sender">CancelFileLoad event sender.</param>
    /// <param name="arguments">CancelFileLoad event arguments.</param>
    public delegate void Delegate(object sender, Arguments arguments);

    private Delegate m_MethodPointers;
  }
}
