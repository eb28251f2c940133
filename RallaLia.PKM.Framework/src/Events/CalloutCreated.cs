using System;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
  /// <summary>
  /// Represents an event that should be raised once a callout gets created.
  /// </summary>
  public class CalloutCreated : IEvent
  {
    #region IEvent Members

    /// <summary>
    /// Runs every registered handler in the order it was added. The arguments must be this event's
    /// own Arguments type, otherwise the cast throws InvalidCastException before any handler runs.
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
        // The exception is rethrown unchanged, so callers see exactly the cast failure.
        throw;
      }
    }

    /// <summary>
    /// Only a CalloutCreated.Delegate can be added, and any other delegate type fails the cast.
    /// Adding the same handler twice makes it run twice per Invoke.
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
    /// Removes the most recently added copy of a matching handler. Removing a handler that was
    /// never added leaves the list unchanged.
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
    /// Represents the arguments for the CalloutCreated event.
    /// </summary>
    public class Arguments : IEventArgument
    {
      /// <summary>
      /// Represents the values of the arguments to be passed for the CalloutCreated event.
      /// </summary>
      public class Values
      {
        /// <summary>
        /// Neither value is checked for null, so handlers must be ready for either being null.
        /// </summary>
        private RallaLia.Extensibility.KnowledgeObject.ICallout m_Callout;
        private RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNode m_Node;

        /// <summary>
        /// Initialized an instance of CalloutCreated.Arguments.Values with the specified Callout and HierarchyNode.
        /// </summary>
        /// <param name="callout">The newly created Callout.</param>
        /// <param name="node">The Node that the callout was created on.</param>
        public Values(RallaLia.Extensibility.KnowledgeObject.ICallout callout, RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNode node)
        {
          m_Callout = callout;
          m_Node = node;
        }

        /// <summary>
        /// Gets the newly created Callout.
        /// </summary>
        public RallaLia.Extensibility.KnowledgeObject.ICallout Callout
        {
          get { return m_Callout; }
        }

        /// <summary>
        /// Gets the Node that the new Callout was created on.
        /// </summary>
        public RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNode Node
        {
          get { return m_Node; }
        }
      }

      private Values m_Values;

      /// <summary>
      /// Initializes an instance of CalloutCreated.Arguments with the specified Values.
      /// </summary>
      /// <param name="values"></param>
      public Arguments(Values values)
      {
        m_Values = values;
      }

      /// <summary>
      /// The untyped view for IEvent consumers, and it returns the same object as the typed
      /// ValueObject.
      /// </summary>
      object IEventArgument.ValueObject
      {
        get { return this.ValueObject; }
      }

      /// <summary>
      /// Returns the values (strongly typed) of the arguments to be passed for the CalloutCreated event.
      /// </summary>
      public Values ValueObject {
        get { return m_Values; }
      }
    }

    /// <summary>
    /// Represents a handler for the CalloutCreated event.
    /// </summary>
    /// <param name="sender">CalloutCreatedEvent sender.</param>
    /// <param name="arguments">CalloutCreatedEvent arguments.</param>
    public delegate void Delegate(object sender, Arguments arguments);

    private Delegate m_MethodPointers;
  }
}
