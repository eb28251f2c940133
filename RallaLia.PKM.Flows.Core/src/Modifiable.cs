using System;
using System.Collections.Generic;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Flows.Core.Utilities;

namespace RallaLia.PKM.Flows.Core
{
    /// <summary>
    /// Base for objects that report any change through one coarse Modified event, with helpers
    /// that set a backing field and raise its typed change events only when the value differs.
    /// </summary>
    public abstract class Modifiable : IModifiable
    {
        public event EventHandler Modified;

        protected void OnModified()
        {
            Event.Raise(this, Modified);
        }

        /// <summary>
        /// Raises changing (old, new) before and changed (old, new) after the field is set. An
        /// equal value changes nothing and raises nothing.
        /// </summary>
        protected bool SetAndRaise<T>(T value, ref T field, EventHandler<EventArgs<T, T>> changing, EventHandler<EventArgs<T, T>> changed)
        {
            T oldValue = field;
            if (EqualityComparer<T>.Default.Equals(oldValue, value))
            {
                return false;
            }
            Event.Raise(this, changing, oldValue, value);
            field = value;
            Event.Raise(this, changed, oldValue, value);
            return true;
        }

        /// <summary>
        /// Sets the field and raises changed with the new value, only when the value differs.
        /// </summary>
        protected bool SetAndRaise<T>(T value, ref T field, EventHandler<EventArgs<T>> changed)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            Event.Raise(this, changed, value);
            return true;
        }

        /// <summary>
        /// As SetAndRaise, with no changing event, followed by Modified when the value changed.
        /// </summary>
        protected bool SetAndRaiseWithModified<T>(T value, ref T field, EventHandler<EventArgs<T, T>> changed)
        {
            if (!SetAndRaise(value, ref field, null, changed))
            {
                return false;
            }
            OnModified();
            return true;
        }
    }
}
