using System.Collections.Generic;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
  /// <summary>
  /// Represents an event that should be raised once the visibility of callouts changes.
  /// </summary>
  public class ChangeCalloutVisibility : IEvent
  {
    #region IEvent Members

    /// <summary>
    /// The arguments must be ChangeCalloutVisibility.Arguments, or the cast throws before any
    /// handler runs. With no listeners the call does nothing.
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
    /// Only a ChangeCalloutVisibility.Delegate is accepted. Duplicates run once per registration.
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
    /// Represents the arguments for the ChangeCalloutVisibility event.
    /// </summary>
    public class Arguments : IEventArgument
    {
      /// <summary>
      /// Represents the values of the arguments to be passed for the ChangeCalloutVisibility event.
      /// </summary>
      public class Values
      {

        /// <summary>
        /// Both flags default to false when the shorter constructors are used.
        /// </summary>
        private bool m_ChangeByUser = false;
        private bool m_HideAllOthers = false;
        
        /// <summary>
        /// Initializes an instance of ChangeCalloutVisibility.Arguments.Values.
        /// </summary>
        /// <param name="calloutAndVisibiility">Dictionary of callouts and visibilities.</param>
        public Values(Dictionary<ICallout, bool> calloutAndVisibiility)
          : this(calloutAndVisibiility, false)
        {
        }

        /// <summary>
        /// Initializes an instance of ChangeCalloutVisibility.Arguments.Values.
        /// </summary>
        /// <param name="calloutAndVisibiility">Dictionary of callouts and visibilities.</param>
        /// <param name="changeByUser">Change happened by user.</param>
        public Values(Dictionary<ICallout, bool> calloutAndVisibiility, bool changeByUser)
          : this(calloutAndVisibiility, changeByUser, false)
        {
        }

        /// <summary>
        /// Initializes an instance of ChangeCalloutVisibility.Arguments.Values.
        /// </summary>
        /// <param name="calloutAndVisibiility">calloutAndVisibiility</param>
        /// <param name="changeByUser">changeByUser</param>
        /// <param name="hideAllOthers">hideAllOthers</param>
        public Values(Dictionary<ICallout, bool> calloutAndVisibiility, bool changeByUser, bool hideAllOthers)
        {
          // The caller's dictionary is stored as is, not copied. Changes the caller makes after
          // raising the event are visible to handlers, and passing null replaces the empty
          // default.
          m_CalloutAndVisibiility = calloutAndVisibiility;
          m_ChangeByUser = changeByUser;
          m_HideAllOthers = hideAllOthers;
        }

        /// <summary>
        /// This initializer runs before the constructor body, which then overwrites it with the
        /// argument.
        /// </summary>
        private Dictionary<ICallout, bool> m_CalloutAndVisibiility = new Dictionary<ICallout, bool>();

        /// <summary>
        /// The KeyValuePair of Callout and a boolean determining the visibility.
        /// </summary>
        public Dictionary<ICallout, bool> CalloutAndVisibiility
        {
          // The getter returns the live dictionary, so any handler can change the entries that
          // later handlers see.
          get { return m_CalloutAndVisibiility; }
        }

        /// <summary>
        /// Gets a Boolean value indicating the if change is happened by user or not.
        /// </summary>
        public bool ChangedByUser
        {
          get { return m_ChangeByUser; }
        }

        /// <summary>
        /// Gets a Boolean value indicating whether all other callouts should be hidden.
        /// </summary>
        public bool HideAllOthers
        {
          get { return m_HideAllOthers; }
        }
      }

      private Values m_Values;

      /// <summary>
      /// Initializes an instance of ChangeCalloutVisibility.Arguments with the specified Values.
      /// </summary>
      /// <param name="values">values</param>
      public Arguments(Values values)
      {
        m_Values = values;
      }

      object IEventArgument.ValueObject
      {
        get { return this.ValueObject; }
      }

      /// <summary>
      /// Returns the values (strongly typed) of the arguments to be passed for the ChangeCalloutVisibility event.
      /// </summary>
      public Values ValueObject
      {
        get { return m_Values; }
      }
    }

    /// <summary>
    /// Represents a handler for the ChangeCalloutVisibility event.
    /// </summary>
    /// <param name="sender">ChangeCalloutVisibility event sender.</param>
    /// <param name="arguments">ChangeCalloutVisibility event arguments.</param>
    public delegate void Delegate(object sender, Arguments arguments);

    private Delegate m_MethodPointers;
  }
}
