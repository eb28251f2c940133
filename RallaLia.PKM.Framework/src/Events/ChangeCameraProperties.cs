using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Framework.Events
{
  /// <summary>
  /// Represents an event that should be raised once changed the camera properties.
  /// </summary>
  public class ChangeCameraProperties : IEvent
  {
    #region IEvent Members

    /// <summary>
    /// The arguments must be ChangeCameraProperties.Arguments, or the cast throws before any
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
    /// Only a ChangeCameraProperties.Delegate is accepted. Duplicates run once per registration.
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
    /// Represents the arguments for the ChangeCameraProperties event.
    /// </summary>
    public class Arguments : IEventArgument
    {
      /// <summary>
      /// Represents the values of the arguments to be passed for the ChangeCameraProperties event.
      /// </summary>
      public class Values
      {
        private CameraViewProperties m_Properties;
        private ICamera m_Camera;

        /// <summary>
        /// Initializes an instance of ChangeCameraProperties.Arguments.Values with the specified Camera and CameraProperties.
        /// </summary>
        /// <param name="camera">Camera that the properties change for.</param>
        /// <param name="properties">New camera properties.</param>
        public Values(ICamera camera, CameraViewProperties properties)
        {
          m_Camera = camera;
          // Copies field by field, and the target is rebuilt as a new point, so later changes to
          // the caller's target point do not reach this event. The target must not be null, since
          // its X, Y and Z are read.
          m_Properties.latitude = properties.latitude;
          m_Properties.longitude = properties.longitude;
          m_Properties.zoom = properties.zoom;
          m_Properties.target = N3DFactory.PrimitivesFactory.CreatePoint3D(properties.target.X, properties.target.Y, properties.target.Z);
          m_Properties.rotation = properties.rotation;
        }

        /// <summary>
        /// Gets the new Camera's properties.
        /// </summary>
        public CameraViewProperties Properties
        {
          get { return m_Properties; }
        }

        /// <summary>
        /// Gets the Camera that the properties change for.
        /// </summary>
        public ICamera Camera
        {
          get { return m_Camera; }
        }
      }

      private Values m_Values;

      /// <summary>
      /// Initializes an instance of ChangeCameraProperties.Arguments with the specified Values.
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
      /// Returns the values (strongly typed) of the arguments to be passed for the ChangeCameraProperties event.
      /// </summary>
      public Values ValueObject
      {
        get { return m_Values; }
      }
    }


    /// <summary>
    /// Represents a handler for the ChangeCameraProperties event.
    /// </summary>
    /// <param name="sender">ChangeCameraProperties event sender.</param>
    /// <param name="arguments">ChangeCameraProperties event arguments.</param>
    public delegate void Delegate(object sender, Arguments arguments);

    private Delegate m_MethodPointers;
  }
}
