using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
  /// <summary>
  /// Represents an event that should be raised once a callout gets deleted.
  /// </summary>
  public class CalloutDeleted : IEvent
  {
    #region IEvent Members

    /// <summary>
    /// Arguments of any other type throw InvalidCastException before any handler runs. With no
    /// listeners nothing happens.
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
    /// Only a CalloutDeleted.Delegate can be added. Duplicates run once per registration.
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
    /// The null check skips the removal when the list is empty. Unknown handlers are ignored.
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
    /// Represents the arguments for the CalloutDeleted event.
    /// </summary>
    public class Arguments : IEventArgument
    {
      /// <summary>
      /// Represents the values of the arguments to be passed for the CalloutDeleted event.
      /// </summary>
      public class Values
      {
        /// <summary>
        /// Only the id is carried, not the callout, because the callout has already been removed
        /// when this event is raised.
        /// </summary>
        private string m_CalloutId;
        private RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNode m_Node;

        /// <summary>
        /// Initialized an instance of a CalloutDeleted.Arguments.Values object with the specified CalloutId and Node.
        /// </summary>
        /// <param name="calloutId">Callout Id.</param>
        /// <param name="node">Node the Callout was deleted from.</param>
        public Values(string calloutId, RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNode node)
        {
          // Rejects a null or empty id and a null node, so handlers can rely on both being
          // present.
          Precondition.Check(calloutId != null && calloutId.Length > 0, "CalloutDeleted: callout ID is invalid");
          Precondition.Check(node != null, "CalloutDeleted: node that the callout was deleted from cannot be null.");

          m_CalloutId = calloutId;
          m_Node = node;
        }

        /// <summary>
        /// Gets the Id of the Callout that has been deleted.
        /// </summary>
        public string CalloutId
        {
          get { return m_CalloutId; }
        }

        /// <summary>
        /// Gets the Node of the Callout tha has been deleted.
        /// </summary>
        public RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNode Node
        {
          get { return m_Node; }
        }
      }

      /// <summary>
      /// May be null, because the Arguments constructor does not validate it.
      /// </summary>
      private Values m_Values;

      /// <summary>
      /// Initializes an instance of CalloutDeleted.Arguments with the specified Values.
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
      /// Returns the values (strongly typed) of the arguments to be passed for the CalloutDeleted event.
      /// </summary>
      public Values ValueObject {
        get { return m_Values; }
      }
    }

    /// <summary>
    /// Represents a handler for the CalloutDeleted event.
    /// </summary>
    /// <param name="sender">CalloutDeletedEvent sender.</param>
    /// <param name="arguments">CalloutDeletedEvent arguments.</param>
    public delegate void Delegate(object sender, Arguments arguments);

    private Delegate m_MethodPointers;
  }
}
