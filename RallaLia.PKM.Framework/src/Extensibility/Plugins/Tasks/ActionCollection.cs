using System.Collections;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>
  /// Action containing a collection of actions
  /// </summary>
  public class ActionCollection : TaskActionBase, ICollection<RallaLia.Extensibility.Plugins.Tasks.ITaskAction> , IAcceptTaskActionVisitors
  {
    /// <summary>
    /// The type of this instance
    /// </summary>
    public const string ActionCollectionType = "Action Collection";
    /// <summary>
    /// Display name given to every instance; the type string on the next line is what loaders and
    /// savers are matched on.
    /// </summary>
    private static readonly string ActionName = "Action Collection";
    private readonly List<RallaLia.Extensibility.Plugins.Tasks.ITaskAction> m_Actions = new List<RallaLia.Extensibility.Plugins.Tasks.ITaskAction>();

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionCollection"/> class.
    /// </summary>
    /// <param name="step">The step.</param>
    public ActionCollection(RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step)
      : base(step)
    {
      // Name and type are set here so every instance, including clones and wrappers, reports the
      // same values the collection plug-ins look up.
      m_ActionName = ActionName;
      m_ActionType = ActionCollectionType;
      // A new collection does not reset the step unless the XML or the caller turns this on.
      ResetToStartState = false;
    }

    /// <summary>
    /// Gets or sets a value indicating whether [reset to start state].
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [reset to start state]; otherwise, <c>false</c>.
    /// </value>
    public bool ResetToStartState { get; set; }

    /// <summary>
    /// Wraps the in collection if required.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <returns></returns>
    public static RallaLia.Extensibility.Plugins.Tasks.ITaskAction WrapInCollectionIfRequired(RallaLia.Extensibility.Plugins.Tasks.ITaskAction action)
    {
      // Null and existing collections are passed through unchanged, so calling this twice never
      // nests one collection inside another.
      if (action == null || action is ActionCollection)
      {
        return action;
      }

      // The wrapper takes the step of the wrapped action, so both belong to the same step. It
      // starts with ResetToStartState false.
      return new ActionCollection(action.Step)
      {
        action
    };
    }

    #region ITaskAction Members


    /// <summary>
    /// Creates a copy of the taskaction
    /// </summary>
    /// <returns>
    /// Copy of the taskaction
    /// </returns>
    public override RallaLia.Extensibility.Plugins.Tasks.ITaskAction Clone()
    {
      // The clone shares the same step reference; only the child actions are copied.
      ActionCollection newCollection = new ActionCollection(m_Step);
      foreach (RallaLia.Extensibility.Plugins.Tasks.ITaskAction action in m_Actions)
      {
        // Each child is cloned, so editing the copy's children leaves this collection untouched. A
        // nested collection clones its own children the same way.
        newCollection.m_Actions.Add(action.Clone());
      }
      // Copied after the children because the constructor always sets it to false.
      newCollection.ResetToStartState = ResetToStartState;
      return newCollection;
    }

    #endregion

    #region IAcceptTaskActionVisitors Members

    /// <summary>
    /// Iterates over every type action in the tree
    /// and replaces the instance with the result of the visitor callback
    /// </summary>
    /// <typeparam name="TTaskAction">The type of the task action.</typeparam>
    /// <param name="visitAndReplaceTaskAction">The callback visitor / replacor.</param>
    public void AcceptAndReplace<TTaskAction>(VisitAndReplaceTaskAction<TTaskAction> visitAndReplaceTaskAction) where TTaskAction : RallaLia.Extensibility.Plugins.Tasks.ITaskAction
    {
      // Walks backwards so that RemoveAt only shifts items already visited. Going forwards would
      // skip the item after each removal.
      for (int i = m_Actions.Count - 1; i > -1; i--)
      {
        RallaLia.Extensibility.Plugins.Tasks.ITaskAction action = m_Actions[i];
        // Only direct children are visited. Children of a nested collection are not reached by
        // this loop.
        if (action is TTaskAction)
        {
          RallaLia.Extensibility.Plugins.Tasks.ITaskAction candidate = visitAndReplaceTaskAction((TTaskAction)action);
          // Returning the same instance means keep it. Null means remove it. Any other action
          // takes the old one's place at the same position.
          if (!ReferenceEquals(action, candidate))
          {
            if (candidate == null)
            {
              m_Actions.RemoveAt(i);
            }
            else
            {
              m_Actions[i] = candidate;
            }
          }
        }
      }
    }
    /// <summary>
    /// Enumerates the task actions.
    /// </summary>
    /// <typeparam name="TTaskAction">The type of the task action.</typeparam>
    /// <returns></returns>
    public IEnumerable<TTaskAction> EnumerateTaskActions<TTaskAction>() where TTaskAction : RallaLia.Extensibility.Plugins.Tasks.ITaskAction
    {
      // Lazy and shallow: only direct children of the requested type are yielded. Changing the
      // collection while enumerating makes the list enumerator throw.
      foreach (RallaLia.Extensibility.Plugins.Tasks.ITaskAction action in this)
      {
        if (action is TTaskAction)
        {
          yield return (TTaskAction)action;
        }
      }
    }

    #endregion

    #region ICollection<ITaskAction> Members

    /// <summary>
    /// Adds the specified item.
    /// </summary>
    /// <param name="item">The item.</param>
    public void Add(RallaLia.Extensibility.Plugins.Tasks.ITaskAction item)
    {
      // No null or duplicate check; the same action can be added more than once.
      m_Actions.Add(item);
    }

    /// <summary>
    /// Clears this instance.
    /// </summary>
    public void Clear()
    {
      m_Actions.Clear();
    }

    /// <summary>
    /// Determines whether [contains] [the specified item].
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns>
    /// 	<c>true</c> if [contains] [the specified item]; otherwise, <c>false</c>.
    /// </returns>
    public bool Contains(RallaLia.Extensibility.Plugins.Tasks.ITaskAction item)
    {
      return m_Actions.Contains(item);
    }

    /// <summary>
    /// Copies to.
    /// </summary>
    /// <param name="array">The array.</param>
    /// <param name="arrayIndex">Index of the array.</param>
    public void CopyTo(RallaLia.Extensibility.Plugins.Tasks.ITaskAction[] array, int arrayIndex)
    {
      m_Actions.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Gets the count.
    /// </summary>
    /// <value>The count.</value>
    public int Count
    {
      get { return m_Actions.Count; }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is read only.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
    /// </value>
    public bool IsReadOnly
    {
      get { return false; }
    }

    /// <summary>
    /// Removes the specified item.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns></returns>
    public bool Remove(RallaLia.Extensibility.Plugins.Tasks.ITaskAction item)
    {
      return m_Actions.Remove(item);
    }

    #endregion

    #region IEnumerable<ITaskAction> Members

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>
    /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
    /// </returns>
    public IEnumerator<RallaLia.Extensibility.Plugins.Tasks.ITaskAction> GetEnumerator()
    {
      return m_Actions.GetEnumerator();
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
    /// </returns>
    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_Actions.GetEnumerator();
    }

    #endregion
  }
}
