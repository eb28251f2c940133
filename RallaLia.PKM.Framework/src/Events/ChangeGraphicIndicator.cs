using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
  /// <summary>
  /// Represents an event that should be raised to change the graphic indicator.
  /// </summary>
  public class ChangeGraphicIndicator : IEvent
  {
    #region IEvent Members

    /// <summary>
    /// The arguments must be ChangeGraphicIndicator.Arguments, or the cast throws before any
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
    /// Only a ChangeGraphicIndicator.Delegate is accepted. A handler added twice runs twice.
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
    /// Represents the arguments for the ChangeGraphicIndicator event.
    /// </summary>
    public class Arguments : IEventArgument
    { 
      /// <summary>
      /// Represents the values of the arguments to be passed for the ChangeGraphicIndicator event.
      /// </summary>
      public class Values
      {
        /// <summary>
        /// Stored as a reference and not checked for null.
        /// </summary>
        private IGraphicIndicator m_GraphicIndicator;
        /// <summary>
        /// Initializes an instance of ChangeGraphicIndicator.Arguments.Values with the specified IGraphicIndicator.
        /// </summary>
        /// <param name="graphicIndicator">IGraphicIndicator.</param>
        public Values(IGraphicIndicator graphicIndicator)
        {
          m_GraphicIndicator = graphicIndicator;
        }
        /// <summary>
        /// Gets the IGraphicIndicator.
        /// </summary>
        public IGraphicIndicator GraphicIndicator
        {
          get { return m_GraphicIndicator; }
        }
      }

      private Values m_Values;

      /// <summary>
      /// Initializes an instance of ChangeGraphicIndicator.Arguments with the specified Values.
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
      /// Returns the values (strongly typed) of the arguments to be passed for the ChangeGraphicIndicator event.
      /// </summary>
      public Values ValueObject
      {
        get { return m_Values; }
      }
    }


    /// <summary>
    /// Represents a handler for the ChangeGraphicIndicator event.
    /// </summary>
    /// <param name="sender">ChangeGraphicIndicator event sender.</param>
    /// <param name="arguments">ChangeGraphicIndicator event arguments.</param>
    public delegate void Delegate(object sender, Arguments arguments);

    private Delegate m_MethodPointers;
  }
}
