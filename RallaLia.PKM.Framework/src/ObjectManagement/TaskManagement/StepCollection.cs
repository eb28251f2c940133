/*
 * Keeps an ordered list of task steps in an ArrayList and keeps each step's TaskStepUpdated
 * subscription in line with membership. Insert and Add subscribe, while Remove, RemoveRange and
 * Clear unsubscribe. Each of these raises ChildrenModification with the step and an added flag.
 * Step updates are passed on as StepPropertyChange, with this collection and the step as
 * arguments. The visitor methods forward to each step cast to IAcceptTaskActionVisitors. Dispose
 * sets the list to null, so the collection must not be used afterwards.
 */
using System;
using System.Collections;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;
using System.Collections.Generic;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.ObjectManagement.TaskManagement
{
    /// <summary>
    /// Description of StepCollection.
    /// </summary>
    public class StepCollection : IStepCollection, IAcceptTaskActionVisitors, ICollection, IEnumerable, IDisposable
    {
        #region data member

        /// <summary>
        /// Steps are stored as object and cast back to ITaskStep by the indexer and the loops.
        /// </summary>
        private ArrayList m_StepArray = new ArrayList();

        #endregion data member

        #region subscription on events

        public event ChildrenModified ChildrenModification;
        public event StepPropertyChanged StepPropertyChange;

        /// <summary>
        /// This is raised after the list has changed: added is true for an insertion and false for
        /// a removal.
        /// </summary>
        private void OnChildrenModified(ITaskStep step, bool added)
        {
            if (ChildrenModification != null)
            {
                ChildrenModification(this, step, added);
            }
        }

        #endregion

        public StepCollection() { }

        /// <summary>
        /// Only the step references are copied. The copy does not subscribe to the steps' events,
        /// so updates from those steps are not passed on by the copy.
        /// </summary>
        public StepCollection(StepCollection collection)
        {
            m_StepArray = new ArrayList(collection.m_StepArray);
        }

        #region IStepCollection Members

        /// <summary>
        /// Determines whether a step is in this collection of steps.
        /// </summary>
        public bool Contains(ITaskStep step)
        {
            return m_StepArray.Contains(step);
        }

        /// <summary>
        /// Inserts a step at the desired location.
        /// </summary>
        /// <remarks>The index of all the following steps is increased.</remarks>
        public void Insert(int index, ITaskStep step)
        {
            // An index equal to Count is allowed and appends the step. A negative index gets past
            // this check, and ArrayList.Insert then throws ArgumentOutOfRangeException.
            Precondition.Check(index <= Count, "Index is out of bounds");
            m_StepArray.Insert(index, step);
            step.TaskStepUpdated += new EventHandler(OnStepPropertyChange);
            OnChildrenModified(step, true);
        }

        /// <summary>
        /// Gets the index of a step in the collection.
        /// </summary>
        /// <remarks>The function return -1 if the step isn't part of the collection.</remarks>
        public int GetIndexOf(ITaskStep step)
        {
            return m_StepArray.IndexOf(step);
        }

        /// <summary>
        /// Adds a step to this collection.
        /// </summary>
        public void Add(ITaskStep step)
        {
            Precondition.ArgumentNotNull(step, "step");
            // Inserting at Count appends the step to the end.
            m_StepArray.Insert(m_StepArray.Count, step);
            step.TaskStepUpdated += new EventHandler(OnStepPropertyChange);
            OnChildrenModified(step, true);
            Postcondition.Check(Contains(step), "StepCollection.Add: step object insertion error.");
        }

        /// <summary>
        /// Removes a step from this collection.
        /// </summary>
        public virtual void Remove(ITaskStep step)
        {
            Precondition.ArgumentNotNull(step, "step");
            // ArrayList.Remove drops only the first matching entry and does nothing if the step is
            // absent. The handler removal and the event still run in either case.
            m_StepArray.Remove(step);
            // A new delegate can undo the earlier subscription because delegates compare equal by
            // target and method.
            step.TaskStepUpdated -= new EventHandler(OnStepPropertyChange);
            OnChildrenModified(step, false); //child step removal
            Postcondition.Check(!Contains(step), "StepCollection.Remove: step object removal error.");
        }

        /// <summary>
        /// 释放由<see cref="StepCollection"/>占有的所有资源。
        /// </summary>
        public void Dispose()
        {
            // The null check makes a second Dispose call skip the list work.
            if (m_StepArray != null)
            {
                // Every step must implement IDisposable; otherwise the cast throws
                // InvalidCastException.
                foreach (ITaskStep taskStep in m_StepArray)
                {
                    ((IDisposable)taskStep).Dispose();
                }
                m_StepArray.Clear();
                m_StepArray = null;
            }
            // Dropping both events releases all subscribers, so the collection no longer keeps
            // them alive.
            if (ChildrenModification != null)
            {
                this.ChildrenModification = null;
            }
            if (StepPropertyChange != null)
            {
                this.StepPropertyChange = null;
            }
        }

        /// <summary>
        /// Indexer for this collection.
        /// </summary>
        public ITaskStep this[Int32 index] { get { return (ITaskStep)m_StepArray[index]; } }

        #endregion

        /// <summary>
        /// No synchronization is offered: IsSynchronized is false and SyncRoot is null.
        /// </summary>
        public bool IsSynchronized
        {
            get { return false; }
        }

        public int Count
        {
            get { return m_StepArray.Count; }
        }

        public void CopyTo(Array array, int index)
        {
            m_StepArray.CopyTo(array, index);
        }

        public object SyncRoot
        {
            get { return null; }
        }

        /// <summary>
        /// Adding or removing steps while this enumerator is in use makes the ArrayList enumerator
        /// throw InvalidOperationException.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_StepArray.GetEnumerator();
        }


        #region methods

        /// <summary>
        /// 删除在<see cref="StepCollection"/>中的所有项
        /// </summary>
        public void Clear()
        {
            Precondition.ObjectNotNull(m_StepArray, "m_StepArray");
            // The loop runs over a copy because Remove changes m_StepArray. This way every step is
            // unsubscribed and reported as removed.
            foreach (ITaskStep step in new ArrayList(m_StepArray))
            {
                Remove(step);
            }
            m_StepArray.Clear();
        }

        /// <summary>
        /// 访问和替换每一个行动
        /// </summary>
        /// <param name="visitAndReplaceTaskAction">VisitAndReplaceTaskAction用于访问和替换每个Step中的行动</param>
        public void AcceptAndReplace<TTaskAction>(VisitAndReplaceTaskAction<TTaskAction> visitAndReplaceTaskAction) where TTaskAction : ITaskAction
        {
            Precondition.ArgumentNotNull(visitAndReplaceTaskAction, "visitAndReplaceTaskAction");
            Precondition.ObjectNotNull(m_StepArray, "stepArray");
            // Each step applies the visitor to its own actions and replaces them itself.
            foreach (ITaskStep step in m_StepArray)
            {
                ((IAcceptTaskActionVisitors)step).AcceptAndReplace(visitAndReplaceTaskAction);
            }
        }


        /// <summary>
        /// 获取指定的类型的行动实例
        /// </summary>
        public IEnumerable<TTaskAction> EnumerateTaskActions<TTaskAction>() where TTaskAction : ITaskAction
        {
            // This runs lazily, only when the result is enumerated, and it reads the list as it is
            // at that moment.
            foreach (ITaskStep taskStep in m_StepArray)
            {
                foreach (TTaskAction taskAction in ((IAcceptTaskActionVisitors)taskStep).EnumerateTaskActions<TTaskAction>())
                {
                    yield return taskAction;
                }
            }
        }

        /// <summary>
        /// 以随机次序重新排列集合中的项.
        /// </summary>
        /// <remarks>
        /// The outcome of this method depends on the random number generator that is used by 
        /// the run-time library.
        /// </remarks> 
        public void Randomize()
        {
            // This is a Fisher–Yates shuffle. With 3 steps, last=2 swaps position 2 with a random
            // index from 0 to 2, then last=1 swaps position 1 with index 0 or 1. No events are
            // raised and subscriptions are not changed.
            Random rnd = new Random(DateTime.Now.Millisecond);
            for (int last = m_StepArray.Count - 1; last > 0; last -= 1)
            {
                int ind = rnd.Next(last + 1);
                object swapObj = m_StepArray[last];
                m_StepArray[last] = m_StepArray[ind];
                m_StepArray[ind] = swapObj;
            }
        }

        /// <summary>
        /// 删除范围以内的内容
        /// </summary>
        /// <param name="index">范围中的索引</param>
        /// <param name="count">范围中的计数</param>
        public void RemoveRange(int index, int count)
        {
            // The index must lie in [0, Count). For example, with Count 5, index 3 and count 2
            // pass (3+2=5), but count 3 fails. On an empty collection every call is rejected, even
            // with count 0.
            Precondition.ArgumentRange((index >= 0) && (index < m_StepArray.Count), "index");
            Precondition.ArgumentRange(((index + count) <= m_StepArray.Count), "index + count");
            // Like Remove, this takes off the handler of each removed step and raises
            // ChildrenModification for it.
            ArrayList removedSteps = new ArrayList(m_StepArray.GetRange(index, count));
            // The range was copied first because the removed steps can no longer be reached
            // through the list after this call.
            m_StepArray.RemoveRange(index, count);
            foreach (ITaskStep step in removedSteps)
            {
                step.TaskStepUpdated -= new EventHandler(OnStepPropertyChange);
                OnChildrenModified(step, false);
            }
        }

        /// <summary>
        /// The sender is cast to ITaskStep, so it must be the step that raised TaskStepUpdated.
        /// </summary>
        private void OnStepPropertyChange(object sender, EventArgs e)
        {
            if (StepPropertyChange != null)
            {
                StepPropertyChange(this, (ITaskStep)sender);
            }
        }


        #endregion
    }
}
