using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
  /// <summary>
  /// Represents an event that should be raised to indicate that a new selection has been made.
  /// </summary>
  public class CalloutSelected : IEvent
  {
    #region IEvent Members

    /// <summary>
    /// The arguments must be CalloutSelected.Arguments, or the cast throws first. With no listeners
    /// the call does nothing.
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
    /// Only a CalloutSelected.Delegate is accepted. Duplicates run once per registration.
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
    /// Represents the arguments for the CalloutSelected event.
    /// </summary>
    public class Arguments : IEventArgument
    {
      /// <summary>
      /// Represents the values of the arguments to be passed for the CalloutSelected event.
      /// </summary>
      public class Values
      {
        private List<ICallout> m_NewSelection;

        /// <summary>
        /// Initializes an instance of CalloutSelected.Arguments.Values with the specified new selection.
        /// </summary>
        /// <param name="newSelection">New selection.</param>
        public Values(IEnumerable<ICallout> newSelection)
        {
          // A null sequence is rejected. An empty one is allowed and stands for an empty
          // selection.
          Precondition.ArgumentNotNull(newSelection, "newSelection");
          // Copied into a new list, so later changes to the caller's sequence do not alter what
          // handlers see. Duplicate entries are kept.
          m_NewSelection = new List<ICallout>(newSelection);
        }

        /// <summary>
        /// Gets the new selection.
        /// </summary>
        public ReadOnlyCollection<ICallout> NewSelection
        {
          // Handlers get a read-only wrapper and cannot change the stored selection.
          get { return m_NewSelection.AsReadOnly(); }
        }
      }

      private Values m_Values;

      /// <summary>
      /// Initializes an instance of CalloutSelected.Arguments with the specified Values.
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
      /// Returns the values (strongly typed) of the arguments to be passed for the CalloutSelected event.
      /// </summary>
      public Values ValueObject
      {
        get { return m_Values; }
      }
    }

    /// <summary>
    /// Represents a handler for the CalloutSelected event.
    /// </summary>
    /// <param name="sender">CalloutSelected event sender.</param>
    /// <param name="arguments">CalloutSelected event arguments.</param>
    public delegate void Delegate(object sender, Arguments arguments);

    private Delegate m_MethodPointers;
  }
}
