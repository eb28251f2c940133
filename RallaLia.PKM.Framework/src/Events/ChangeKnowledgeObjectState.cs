/*
 * Passes a target KnowledgeObjectContextState from a sender to every registered handler.
 * AddListener and RemoveListener keep the handlers in one multicast delegate, and Invoke casts the
 * generic argument to Arguments before calling them in the order they were added.
 */
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
  public class ChangeKnowledgeObjectState : IEvent
  {
    #region IEvent Members

    public void Invoke(object sender, IEventArgument arguments)
    {
      try
      {
        // With no listeners the field is null, so nothing runs and the argument is never cast.
        if (m_MethodPointers != null)
        {
          // An argument of another type throws InvalidCastException, which the catch rethrows
          // unchanged.
          m_MethodPointers(sender, (Arguments)arguments);
        }
      }
      catch (System.InvalidCastException)
      {
        throw;
      }
    }

    public void AddListener(System.Delegate delegateObject)
    {
      try
      {
        // A delegate of another type throws before anything is added to the chain.
        m_MethodPointers += (Delegate)delegateObject;
      }
      catch (System.InvalidCastException)
      {
        throw;
      }
    }

    public void RemoveListener(System.Delegate delegateObject)
    {
      try
      {
        if (m_MethodPointers != null)
        {
          // Removes the last matching registration, so a handler added twice must be removed
          // twice.
          m_MethodPointers -= (Delegate)delegateObject;
        }
      }
      catch (System.InvalidCastException)
      {
        throw;
      }
    }

    #endregion

    public class Arguments : IEventArgument
    {
      public class Values
      {
        private KnowledgeObjectContextState m_KnowledgeObjectContextState = KnowledgeObjectContextState.Normal;
        public Values(KnowledgeObjectContextState targetState)
        {
          m_KnowledgeObjectContextState = targetState;
        }

        public KnowledgeObjectContextState KnowledgeObjectContextState
        {
          get { return m_KnowledgeObjectContextState; }
        }
      }

      private Values m_Values;

      public Arguments(Values values)
      {
        m_Values = values;
      }

      object IEventArgument.ValueObject
      {
        get { return this.ValueObject; }
      }

      public Values ValueObject
      {
        get { return m_Values; }
      }
    }

    public delegate void Delegate(object sender, Arguments arguments);

    private Delegate m_MethodPointers;
  }
}
