namespace RallaLia.PKM.Flows.Core.Utilities {
    using System;
    using RallaLia.Extensibility.Events;

    /// <summary>
    /// Raises an event only when it has subscribers, wrapping the values in the event arguments.
    /// </summary>
    public static class Event {
        public static void Raise(object sender, EventHandler handler) {
            if (handler != null) {
                handler(sender, EventArgs.Empty);
            }
        }

        public static void Raise<T>(object sender, EventHandler<EventArgs<T>> handler, T value) {
            if (handler != null) {
                handler(sender, new EventArgs<T>(value));
            }
        }

        public static void Raise<T1, T2>(object sender, EventHandler<EventArgs<T1, T2>> handler, T1 value1, T2 value2) {
            if (handler != null) {
                handler(sender, new EventArgs<T1, T2>(value1, value2));
            }
        }

        /// <summary>
        /// Passes the given arguments on as they are, so a handler's changes (such as Cancel)
        /// reach the caller.
        /// </summary>
        public static void Raise<TEventArgs>(object sender, EventHandler<TEventArgs> handler, TEventArgs e) where TEventArgs : EventArgs {
            if (handler != null) {
                handler(sender, e);
            }
        }
    }
}
