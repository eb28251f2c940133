using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
  /// <summary>
  /// Represents an event that should be raised once changed the visibility of a guide.
  /// </summary>
  public class ChangeGuideVisibility : IEvent
  {
    #region IEvent Members

    /// <summary>
    /// The arguments must be ChangeGuideVisibility.Arguments, or the cast throws before any handler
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
    /// Only a ChangeGuideVisibility.Delegate is accepted. Duplicates run once per registration.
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
    /// Represents the arguments for the ChangeGuideVisibility event.
    /// </summary>
    public class Arguments : IEventArgument
    {
      /// <summary>
      /// Represents the values of the arguments to be passed for the ChangeGuideVisibility event.
      /// </summary>
      public class Values
      {
        private bool m_Visible;
        /// <summary>
        /// A separate flag, so visibility can be set without asking for the viewport to be updated.
        /// </summary>
        private bool m_UpdateViewport;

        /// <summary>
        /// Gets a boolean value determining the visibility of a guide. True stands for visible, false: invisible.
        /// </summary>
        public bool Visible
        {
          get { return m_Visible; }
        }

        /// <summary>
        /// Gets a Boolean value determining if the guides must be updated on the viewport or not.
        /// </summary>
        public bool UpdateViewport
        {
          get { return m_UpdateViewport; }
        }

        /// <summary>
        /// Initializes an instance of ChangeGuideVisibility.Arguments.Values with the specified visibility .
        /// </summary>
        /// <param name="visible">Visibility.</param>
        /// <param name="updateViewport">updateViewport.</param>
        public Values(bool visible, bool updateViewport)
        {
          m_Visible = visible;
          m_UpdateViewport = updateViewport;
        }
      }

      private Values m_Values;

      /// <summary>
      /// Initializes an instance of ChangeGuideVisibility.Arguments with the specified Values.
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
      /// Returns the values (strongly typed) of the arguments to be passed for the ChangeGuideVisibility event.
      /// </summary>
      public Values ValueObject
      {
        get { return m_Values; }
      }
    }


    /// <summary>
    /// Represents a handler for the ChangeGuideVisibility event.
    /// </summary>
    /// <param name="sender">ChangeGuideVisibility event sender.</param>
    /// <param name="arguments">ChangeGuideVisibility event arguments.</param>
    public delegate void Delegate(object sender, Arguments arguments);

    private Delegate m_MethodPointers;
  }
}
