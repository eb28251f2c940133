using RallaLia.PKM.Events;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;

namespace RallaLia.PKM.Framework.Events
{
  /// <summary>
  /// Represents an event that should be raised once changed the camera transformation.
  /// </summary>
  public class CameraTransformChanged : IEvent
  {
    #region IEvent Members

    /// <summary>
    /// The arguments must be CameraTransformChanged.Arguments, or the cast throws before any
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
    /// Only a CameraTransformChanged.Delegate is accepted. Duplicates run once per registration.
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
    /// Represents the arguments for the CameraTransformChanged event.
    /// </summary>
    public class Arguments : IEventArgument
    {
      /// <summary>
      /// Represents the values of the arguments to be passed for the CameraTransformChanged event.
      /// </summary>
      public class Values
      {
        /// <summary>
        /// The matrices are stored as references and are not copied. Handlers that need a stable
        /// value must not change them in place.
        /// </summary>
        private IMatrix4x4 m_NewTransformation;
        private IMatrix4x4 m_OldTransformation;
        private ICamera m_Camera;

        /// <summary>
        /// Initializes an instance of CameraTransfomrChanged.Arguments.Values with the specified Camera and IMatrix4x4.
        /// </summary>
        /// <param name="camera">Camera that the transformation is changed for.</param>
        /// <param name="newTransform">New transformation.</param>
        /// <param name="oldTransform">Old transformation.</param>
        public Values(ICamera camera, IMatrix4x4 newTransform, IMatrix4x4 oldTransform)
        {
          m_Camera = camera;
          m_NewTransformation = newTransform;
          m_OldTransformation = oldTransform;
        }

        /// <summary>
        /// Gets the old IMatrix4x4 Transformation.
        /// </summary>
        public IMatrix4x4 OldTransformation
        {
          get { return m_OldTransformation; }
          // A handler can replace this value, and handlers that run later see the replacement.
          set { m_OldTransformation = value; }
        }

        /// <summary>
        /// Gets the new IMatrix4x4 Transformation.
        /// </summary>
        public IMatrix4x4 NewTransformation
        {
          get { return m_NewTransformation; }
          // Writable, so the value handlers see depends on the order they were registered.
          set { m_NewTransformation = value; }
        }

        /// <summary>
        /// Gets the Camera that the transformation is changed for.
        /// </summary>
        public ICamera Camera
        {
          get { return m_Camera; }
        }
      }

      private Values m_Values;

      /// <summary>
      /// Initializes an instance of CameraTransformChanged.Arguments with the specified Values.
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
      /// Returns the values (strongly typed) of the arguments to be passed for the CameraTransformChanged event.
      /// </summary>
      public Values ValueObject
      {
        get { return m_Values; }
      }
    }

    /// <summary>
    /// Represents a handler for the CameraTransformChanged event.
    /// </summary>
    /// <param name="sender">CameraTransformChanged event sender.</param>
    /// <param name="arguments">CameraTransformChanged event arguments.</param>
    public delegate void Delegate(object sender, Arguments arguments);

    private Delegate m_MethodPointers;
  }
}
