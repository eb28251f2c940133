using System;
using System.Collections;
using System.ComponentModel;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.TaskManagement
{
    /// <summary>
    /// Keeps tasks in insertion order. Add subscribes this collection to each task's change events,
    /// so the collection outlives nothing it still listens to only if every task leaves through
    /// Remove.
    /// </summary>
    public class TaskCollection : ITaskCollection {
        #region Data
        // members
        private ArrayList m_TaskList = new ArrayList();
        #endregion
        /// <summary>
        /// Occurs when the <see cref="TaskCollection"/> object raises
        /// a <see langword="TaskCollectionChanged"/>.
        /// </summary>
        internal event TaskCollectionEventHandler CollectionChanged;
        /// <summary>
        /// Linear search by ID that returns the first match, or null when none matches. IDs are not
        /// checked for uniqueness on Add.
        /// </summary>
        public ITask GetValue(string id) {
            foreach (ITask task in m_TaskList) {
                if(task.ID == id) {
                    return task;
                }
            }
            return null;
        }

        public ICollection Values {
            get {
                // The wrapper is live: it reflects later adds and removes, but callers cannot
                // change the list through it.
                return ArrayList.ReadOnly(m_TaskList);
            }
        }

        /// <summary>
        /// Disposes every task before dropping the list. After this the list is null, so any
        /// further call that touches it throws.
        /// </summary>
        public void Dispose() {
            if (m_TaskList != null ) {
                foreach(ITask task in m_TaskList) {
                    ((IDisposable)task).Dispose();
                }
                m_TaskList.Clear();
                m_TaskList = null;
            }
            if (CollectionChanged != null) {
                // Drops all CollectionChanged subscribers so they are no longer called after
                // disposal.
                CollectionChanged = null;
            }
        }
        
        #region Construction

        public TaskCollection() {
        }

        #endregion Construction

        /// <summary>
        /// Raised when any contained task, or one of its steps, reports a property change. The
        /// sender is this collection, and the task's own event data is passed through.
        /// </summary>
        public event EventHandler ItemChanged;

        #region IList Members

        /// <summary>
        /// Adds an Task object to the end of the <see cref="TaskCollection"/>.
        /// </summary>
        /// <param name="newTask">
        /// The <see cref="ITask"/> object to add to the end of the <see cref="TaskCollection"/>.
        /// </param>
        public virtual void Add(ITask newTask) { 
            // A null task is rejected before anything is stored or subscribed.
            Precondition.Check((newTask != null), "TaskCollection.Add: node object not valid.");
            
            // Duplicates are not rejected. Adding the same task twice stores it twice and
            // subscribes twice, so each of its changes raises ItemChanged twice.
            m_TaskList.Add(newTask);
            newTask.TaskPropertyChange += new EventHandler(OnTaskChanged);
            newTask.StepPropertyChange += new EventHandler(OnTaskChanged);
            Postcondition.Check(m_TaskList.Contains(newTask), "TaskCollection.Add: step object insertion error.");
            // Listeners are told only after the task is stored and wired up, so a handler can
            // already find it in the collection.
            OnCollectionChanged(new TaskCollectionEventArgs(newTask, CollectionAction.Added));
        }
        private void OnTaskChanged(object sender, EventArgs e) {
            if (this.ItemChanged != null) {
                this.ItemChanged(this, e);
            }
        }
        /// <summary>
        /// Determines whether the <see cref="TaskCollection"/> contains the
        /// specified <see cref="ITask"/> object.
        /// </summary>
        /// <param name="task">
        /// The <see cref="ITask"/> object to locate in the <see cref="TaskCollection"/>.
        /// </param>
        /// <returns>
        /// <para>
        /// <see langword="true"/> if the <see cref="TaskCollection"/> contains the
        /// specified <see cref="ITask"/>; otherwise, <see langword="false"/>.
        /// </para>
        /// </returns>
        public virtual bool Contains(ITask task) {
            return m_TaskList.Contains(task);
        }

        /// <summary>
        /// Determines whether the <see cref="TaskCollection"/> contains the
        /// specified <see cref="ITask"/> object.
        /// </summary>
        /// <param name="taskName">
        /// The name of the task to locate in the <see cref="TaskCollection"/>.
        /// </param>
        /// <returns>
        /// <para>
        /// <see langword="true"/> if the <see cref="TaskCollection"/> contains the
        /// specified <see cref="ITask"/>; otherwise, <see langword="false"/>.
        /// </para>
        /// </returns>
        public virtual bool Contains(string taskName) {
            bool success = false;
            foreach(ITask task in m_TaskList) {
                // Uses the task's Name with an ordinal, case-sensitive comparison. A task whose
                // Name is null throws here.
                if(task.Name.Equals(taskName))  {
                    success = true;
                    break;                    
                }
            }
            return success;
        }
        
        /// <summary>
        /// Removes the first occurrence of a specific <see cref="ITask"/> from the
        /// <see cref="TaskCollection"/>. 
        /// </summary>
        /// <param name="task">
        /// The <see cref="ITask"/> object to remove from the <see cref="TaskCollection"/>.
        /// </param>
        public virtual void Remove(ITask task) {
            // Only the first occurrence is removed. The handlers are unsubscribed and Removed is
            // raised even when the task was not in the list.
            m_TaskList.Remove(task);
            // A new delegate for the same method and target matches the one added in Add, so this
            // unsubscribes it.
            task.StepPropertyChange -= new EventHandler(OnTaskChanged);
            task.TaskPropertyChange -= new EventHandler(OnTaskChanged);
            OnCollectionChanged(
                new TaskCollectionEventArgs(task, CollectionAction.Removed));
        }

        /// <summary>
        /// Removes all elements from the <see cref="TaskCollection"/>.
        /// </summary>
        public virtual void Clear() {
            // Tasks are neither unsubscribed nor disposed here, so cleared tasks still raise
            // ItemChanged through this collection.
            m_TaskList.Clear();
            // Cleared carries no task, and the event arguments accept null only for this action.
            OnCollectionChanged(new TaskCollectionEventArgs(null, CollectionAction.Cleared));
        }

        private void OnCollectionChanged(TaskCollectionEventArgs args) {
            if (CollectionChanged != null) {
                CollectionChanged(this, args);
            }
        }

        #endregion
        
        #region ICollection Members

        /// <summary>
        /// <para>
        /// Gets a value indicating whether access to the <see cref="TaskCollection"/> 
        /// is synchronized (thread-safe).
        /// </para>
        /// </summary>
        /// <value>
        /// <para>
        /// This property is always <see langword="false"/>.
        /// </para>
        /// </value>
        public bool IsSynchronized {
            get {
                // The underlying list is not a synchronized wrapper, so this is false.
                return m_TaskList.IsSynchronized;
            }
        }

        /// <summary>
        /// <para>
        /// Gets the number of <see cref="ITask"/> objects 
        /// contained in the <see cref="TaskCollection"/>.
        /// </para>
        /// </summary>
        /// <value>
        /// <para>
        /// The number of <see cref="ITask"/> objects 
        /// contained in the <see cref="TaskCollection"/>.
        /// </para>
        /// </value>
        public int Count {
            get {
                return m_TaskList.Count;
            }
        }

        /// <summary>
        /// Copies the <see cref="TaskCollection"/> to a one-dimensional
        /// <see cref="Array"/>, starting at the specified index of the target
        /// array.
        /// </summary>
        /// <param name="array">
        /// The destination <see cref="Array"/> for the copy operation.
        /// </param>
        /// <param name="index">
        /// The zero-based index in <paramref name="array"/> where copying begins,
        /// </param>
        public void CopyTo(Array array, int index) {
            m_TaskList.CopyTo(array, index);
        }
        #endregion
        
        #region ICollection Members

        /// <summary>
        /// Gets an object that can be used to synchronize access to the
        /// <see cref="TaskCollection"/>.
        /// </summary>
        public object SyncRoot {
            get {
                // Callers that lock on this share the lock object with the underlying list.
                return m_TaskList.SyncRoot;
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns an enumerator that iterates through the
        /// <see cref="TaskCollection"/>.
        /// </summary>
        /// <returns>
        /// <para>An <see cref="IEnumerator"/> that contains the tasks 
        /// of the <see cref="TaskCollection"/>.</para>
        /// </returns>
        public IEnumerator GetEnumerator () {
            // The list's enumerator is invalidated by any later Add, Remove or Clear, including
            // ones made from an event handler during enumeration.
            return m_TaskList.GetEnumerator();
        }

        #endregion
    }
}
