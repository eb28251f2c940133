/*
 * Event argument types that hand a batch of callouts to event handlers, along with the one value
 * the batch shares: a new name, a new IsAcknowledgeable flag, or nothing at all for hotspot
 * creation or deletion. Each argument object is filled once in its constructor. Its properties
 * have private setters, so handlers can read what was passed but cannot replace it. The callout
 * sequences are stored by reference, exactly as the raiser passed them.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
    /// <summary>
    /// Raised by <see cref="CalloutManager"/> after callouts were renamed.
    /// </summary>
    public delegate void CalloutNamesChangedEventHandler(object sender, CalloutNamesChangedEventArguments args);

    public class CalloutNamesChangedEventArguments : EventArgs
    {
        public CalloutNamesChangedEventArguments(IEnumerable<ICallout> callouts, string newName)
        {
            Callouts = callouts;
            NewName = newName;
        }

        /// <summary>
        /// This is the sequence object the raiser passed in; if it is lazily evaluated, each
        /// handler that enumerates it runs it again.
        /// </summary>
        public IEnumerable<ICallout> Callouts { get; private set; }

        /// <summary>
        /// A single name for the whole batch, not one name per callout.
        /// </summary>
        public string NewName { get; private set; }
    }

    /// <summary>
    /// Raised by <see cref="CalloutManager"/> for the callouts whose IsAcknowledgeable changed.
    /// </summary>
    public delegate void CalloutIsAcknowledgeableChangedEventHandler(object sender, CalloutIsAcknowledeableChangedEventArguments args);

    public class CalloutIsAcknowledeableChangedEventArguments : EventArgs
    {
        public CalloutIsAcknowledeableChangedEventArguments(IEnumerable<ICallout> callouts, bool isAcknowledgeable)
        {
            Callouts = callouts;
            IsAcknowledgeable = isAcknowledgeable;
        }

        public IEnumerable<ICallout> Callouts { get; private set; }

        /// <summary>
        /// One flag value that applies to every callout in Callouts.
        /// </summary>
        public bool IsAcknowledgeable { get; private set; }
    }

    /// <summary>
    /// Raised by <see cref="CalloutManager"/> when hotspots of callouts were created or deleted.
    /// </summary>
    public delegate void CalloutHotspotsCreatedOrDeletedEventHandler(object sender, CalloutHotspotsCreatedOrDeletedEventArguments args);

    public class CalloutHotspotsCreatedOrDeletedEventArguments : EventArgs
    {
        public CalloutHotspotsCreatedOrDeletedEventArguments(IEnumerable<ICallout> callouts)
        {
            Callouts = callouts;
        }

        public IEnumerable<ICallout> Callouts { get; private set; }
    }
}
