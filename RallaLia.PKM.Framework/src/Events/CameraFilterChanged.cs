using RallaLia.PKM.Events;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;

namespace RallaLia.PKM.Framework.Events
{
  /// <summary>
  /// Represents an event that should be raised once changed the camera filter.
  /// </summary>
  public class CameraFilterChanged : IEvent
  {
    #region IEvent Members

    /// <summary>
    /// The arguments must be CameraFilterChanged.Arguments, or the cast throws before any handler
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
    /// Only a CameraFilterChanged.Delegate is accepted. Duplicates run once per registration.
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
    /// Represents the arguments for the CameraFilterChanged event.
    /// </summary>
    public class Arguments : IEventArgument
    {
      /// <summary>
      /// Represents the values of the arguments to be passed for the CameraFilterChanged event.
      /// </summary>
      public class Values
      {
        /// <summary>
        /// Both filters are kept so handlers can compare the old value with the new one. The same
        /// Values object goes to every handler.
        /// </summary>
        private CameraFilterType m_NewFilter;
        private CameraFilterType m_OldFilter;
        private ICamera m_Camera;

        /// <summary>
        /// Initializes an instance of CameraFilterChanged.Arguments.Values with the specified CameraFilterType.
        /// </summary>
        /// <param name="camera">Camera that the filter is changed for.</param>
        /// <param name="newFilter">New camera filter.</param>
        /// <param name="oldFilter">Old camera filter.</param>
        public Values(ICamera camera, CameraFilterType newFilter, CameraFilterType oldFilter)
        {
          m_Camera = camera;
          m_NewFilter = newFilter;
          m_OldFilter = oldFilter;
        }

        /// <summary>
        /// Gets the old camera filter.
        /// </summary>
        public CameraFilterType OldFilter
        {
          get { return m_OldFilter; }
          // The setter lets a handler change the value, and handlers that run later see that
          // change.
          set { m_OldFilter = value; }
        }

        /// <summary>
        /// Gets the new camera filter.
        /// </summary>
        public CameraFilterType NewFilter
        {
          get { return m_NewFilter; }
          // Writable like OldFilter, so an earlier handler can alter what later handlers receive.
          set { m_NewFilter = value; }
        }

        /// <summary>
        /// Gets the Camera that the filter is changed for.
        /// </summary>
        public ICamera Camera
        {
          get { return m_Camera; }
        }
      }

      private Values m_Values;

      /// <summary>
      /// Initializes an instance of CameraFilterChanged.Arguments with the specified Values.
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
      /// Returns the values (strongly typed) of the arguments to be passed for the CameraFilterChanged event.
      /// </summary>
      public Values ValueObject
      {
        get { return m_Values; }
      }
    }

    /// <summary>
    /// Represents a handler for the CameraFilterChanged event.
    /// </summary>
    /// <param name="sender">CameraFilterChanged event sender.</param>
    /// <param name="arguments">CameraFilterChanged event arguments.</param>
    public delegate void Delegate(object sender, Arguments arguments);

    private Delegate m_MethodPointers;
  }
}
