/*
 * Checks that a listener registered on an EventHub for an IEvent type is called when that event is
 * invoked, stops being called after it unregisters, and that registering under a type that is not
 * an IEvent throws PreconditionException.
 */
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using Xunit;

namespace RallaLia.Tests.Events
{
    public class EventHubTests
    {
        // An event in the shape the program's events take: a delegate chain behind IEvent.
        public class Ping : IEvent
        {
            public delegate void Delegate(object sender, IEventArgument arguments);

            private Delegate m_Listeners;

            public void Invoke(object sender, IEventArgument eventArgs) { if (m_Listeners != null) m_Listeners(sender, eventArgs); }
            /// <summary>
            /// The cast requires a Ping.Delegate, and += and -= add to and trim the multicast chain
            /// that Invoke calls.
            /// </summary>
            public void AddListener(System.Delegate delegateObject) { m_Listeners += (Delegate)delegateObject; }
            public void RemoveListener(System.Delegate delegateObject) { m_Listeners -= (Delegate)delegateObject; }
        }

        [Fact]
        public void RaisedEventReachesListenerUntilItUnregisters()
        {
            // CreateEventHub returns the value the controller's indexer takes to hand back the new
            // hub.
            EventHub hub = EventHubController.Instance[EventHubController.Instance.CreateEventHub()];
            object received = null;
            Ping.Delegate listener = (sender, arguments) => received = sender;

            hub.RegisterAsListenerForEvent(typeof(Ping), listener);
            hub.Events[typeof(Ping)].Invoke("first", null);
            Assert.Equal("first", received);

            hub.UnRegisterAsListenerForEvent(typeof(Ping), listener);
            hub.Events[typeof(Ping)].Invoke("second", null);
            // received still holds "first", which shows the listener was not called for "second".
            Assert.Equal("first", received);

            // Only IEvent types can key the hub's events.
            Assert.Throws<PreconditionException>(() => hub.RegisterAsListenerForEvent(typeof(string), listener));
        }
    }
}
