/*
 * Forwards flow-manager calls to a swappable underlying IFlowManager and re-raises its events with
 * itself as sender, so callers can keep one object while the real manager comes and goes. When no
 * manager is set, a shared UnavailableFlowManager instance stands in, and availability is judged
 * only by reference comparison with it. ChangeProxiedObject is the one switching point: it raises
 * CurrentFlowChanging and BecomingUnavailable before the swap, moves event subscriptions from the
 * old manager to the new one, then raises BecameAvailable and CurrentFlowChanged.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;

namespace RallaLia.PKM.Flows.Core {

	public sealed class FlowManagerProxy: Modifiable, IFlowManagerProxy {

		#region Internal

		/// <summary>
		/// A single instance shared by every proxy, so reference equality with it is enough to tell
		/// the unavailable state.
		/// </summary>
		private static readonly IFlowManager UnavailableFlowManager = new UnavailableFlowManager();

		#endregion

		#region Private Members

		/// <summary>
		/// Starts unavailable and is never null afterwards, because ChangeProxiedObject maps a null
		/// argument to the shared instance.
		/// </summary>
		private IFlowManager m_Proxied = UnavailableFlowManager;

		#endregion

		#region IChangeableProxy<IFlowManager> Members

		/// <summary>
		/// Change the object that is being proxied by the proxy.
		/// If the proxied object does not exist, then <paramref name="newProxiedFlowManager"/> can be <see langword="null"/>.
		/// </summary>
		public void ChangeProxiedObject(IFlowManager newProxiedFlowManager) {
			IFlowManager oldProxiedFlowManager = this.m_Proxied;
			IFlowManager effectiveNewProxiedFlowManager = newProxiedFlowManager ?? FlowManagerProxy.UnavailableFlowManager;
			// Both current flows are read before anything changes; an unavailable side yields
			// null, so swapping a manager whose current flow is F for null gives old F and new
			// null, and the changing and changed events both fire.
			IFlow oldCurrentFlow = GetCurrentFlow(oldProxiedFlowManager);
			IFlow newCurrentFlow = GetCurrentFlow(effectiveNewProxiedFlowManager);

			//Raise event before changing proxied flow to maintain logical consistency
			//When using the proxy in an event handler, the proxy must be logically 
			//consistent before reentering.
			if (!ReferenceEquals(oldCurrentFlow, newCurrentFlow)) {
				Utilities.Event.Raise(this, this.CurrentFlowChanging, oldCurrentFlow, newCurrentFlow);
			}

			bool oldProxiedWasAvailable = IsAvailable(oldProxiedFlowManager);
			bool newProxiedIsAvailable = IsAvailable(effectiveNewProxiedFlowManager);

			// Raised while the old manager is still proxied and subscribed, so handlers can still
			// read its state through the proxy.
			if (oldProxiedWasAvailable && !newProxiedIsAvailable) {
				Utilities.Event.Raise(this, this.BecomingUnavailable);
			}

			// Must run before the assignment because it detaches from whatever m_Proxied holds;
			// swapping the order would detach from the new manager and leave the old one still
			// wired.
			UnsubscribeFromProxiedEvents();

			this.m_Proxied = effectiveNewProxiedFlowManager;

			SubscribeToProxiedEvents();

			// Raised only after subscribing, so handlers see a fully wired new manager; passing
			// the same manager again raises nothing but still unsubscribes and resubscribes.
			if (!oldProxiedWasAvailable) {
				if (newProxiedIsAvailable) {
					Utilities.Event.Raise(this, this.BecameAvailable);
				}
			}

			if (!ReferenceEquals(oldCurrentFlow, newCurrentFlow)) {
				Utilities.Event.Raise(this, this.CurrentFlowChanged, oldCurrentFlow, newCurrentFlow);
			}
		}

		private static IFlow GetCurrentFlow(IFlowManager flowManager) {
			// Keeps CurrentFlow from being read on the unavailable instance.
			if (!IsAvailable(flowManager)) {
				return null;
			}

			return flowManager.CurrentFlow;
		}

		private static bool IsAvailable(IFlowManager flowManager) {
			return !ReferenceEquals(flowManager, UnavailableFlowManager);
		}

		#endregion

		#region IFlowManager Members

		public IFlow CurrentFlow { 
			get { return this.m_Proxied.CurrentFlow; }
			set { m_Proxied.CurrentFlow=value; }
		}

		public IEnumerable<IFlow> Flows {
			// As an iterator, the body runs on first enumeration, so it enumerates whichever
			// manager is proxied at that moment, not when the property was read.
			get { foreach (IFlow flow in this.m_Proxied.Flows) { yield return flow; } }
		}

		public bool CanDeleteFlow(IFlow flow) {
			return this.m_Proxied.CanDeleteFlow(flow);
		}

		public void CreateFlow() {
			this.m_Proxied.CreateFlow();
		}

		public void CreateFlow(RallaLia.Extensibility.Func<IFlow> flowBuilder) {
			this.m_Proxied.CreateFlow(flowBuilder);
		}

		public void DeleteFlow(IFlow flow) {
			this.m_Proxied.DeleteFlow(flow);
		}

        public IFlow Find(Guid id) {
            return this.m_Proxied.Find(id);
        }

        #region Events

        public event EventHandler BecameAvailable;
		public event EventHandler BecomingUnavailable;

		public event EventHandler<EventArgs<IFlow, IFlow>> CurrentFlowChanging;
		public event EventHandler<EventArgs<IFlow, IFlow>> CurrentFlowChanged;
		public event EventHandler<CancelEventArgs<IFlow>> CanDeleteFlowRequested;

		public event EventHandler<EventArgs<IFlow>> FlowCreated;
		public event EventHandler<EventArgs<Guid>> FlowDeleted;
		public event EventHandler<EventArgs<IFlow>> FlowRenamed;
		public event EventHandler<EventArgs<IFlow>> FlowVisibleChanged;

		#endregion

		#endregion

		#region Private Methods

		private void SubscribeToProxiedEvents() {
			// The unavailable instance is never subscribed to, matching the same guard in
			// UnsubscribeFromProxiedEvents.
			if (ReferenceEquals(this.m_Proxied, UnavailableFlowManager)) {
				return;
			}

			this.m_Proxied.CurrentFlowChanging += this.HandleProxiedCurrentFlowChanging;
			this.m_Proxied.CurrentFlowChanged += this.HandleProxiedCurrentFlowChanged;
			this.m_Proxied.FlowCreated += this.HandleProxiedFlowCreated;
			// The Modified subscription below casts to IModifiable; a manager that does not
			// implement it throws InvalidCastException there, after the earlier handlers are
			// already attached.
			this.m_Proxied.FlowDeleted += this.HandleProxiedFlowDeleted;
			((IModifiable)this.m_Proxied).Modified += this.HandleProxiedModified;
			this.m_Proxied.FlowRenamed += this.HandleProxiedFlowRenamed;
			this.m_Proxied.FlowVisibleChanged += this.HandleProxiedFlowVisibleChanged;
			this.m_Proxied.CanDeleteFlowRequested += this.HandleProxiedCanDeleteFlowRequested;
		}

		private void UnsubscribeFromProxiedEvents() {
			if (ReferenceEquals(this.m_Proxied, UnavailableFlowManager)) {
				return;
			}

			this.m_Proxied.CurrentFlowChanging -= this.HandleProxiedCurrentFlowChanging;
			this.m_Proxied.CurrentFlowChanged -= this.HandleProxiedCurrentFlowChanged;
			this.m_Proxied.FlowCreated -= this.HandleProxiedFlowCreated;
			this.m_Proxied.FlowDeleted -= this.HandleProxiedFlowDeleted;
			((IModifiable)this.m_Proxied).Modified -= this.HandleProxiedModified;
			this.m_Proxied.FlowRenamed -= this.HandleProxiedFlowRenamed;
			this.m_Proxied.FlowVisibleChanged -= this.HandleProxiedFlowVisibleChanged;
			this.m_Proxied.CanDeleteFlowRequested -= this.HandleProxiedCanDeleteFlowRequested;
		}

		#region Event Handlers

		/// <summary>
		/// Each handler raises the proxy's event with the proxy as sender, copying the values out
		/// of the inner event's args.
		/// </summary>
		private void HandleProxiedCurrentFlowChanging(object sender, EventArgs<IFlow, IFlow> e) { this.Raise(this.CurrentFlowChanging, e); }
		private void HandleProxiedCurrentFlowChanged(object sender, EventArgs<IFlow, IFlow> e) { this.Raise(this.CurrentFlowChanged, e); }
		private void HandleProxiedFlowCreated(object sender, EventArgs<IFlow> e) { this.Raise(this.FlowCreated, e); }
		private void HandleProxiedFlowDeleted(object sender, EventArgs<Guid> e) { this.Raise(this.FlowDeleted, e); }
		/// <summary>
		/// Routes the inner manager's Modified through the Modifiable base's OnModified rather than
		/// through a proxy event field.
		/// </summary>
		private void HandleProxiedModified(object sender, System.EventArgs e) { OnModified(); }
		private void HandleProxiedFlowRenamed(object sender, EventArgs<IFlow> e) { this.Raise(this.FlowRenamed, e); }
		private void HandleProxiedFlowVisibleChanged(object sender, EventArgs<IFlow> e) { this.Raise(this.FlowVisibleChanged, e); }
		/// <summary>
		/// Unlike the others, this hands the received args object on instead of copying its value.
		/// </summary>
		private void HandleProxiedCanDeleteFlowRequested(object sender, CancelEventArgs<IFlow> e) { Utilities.Event.Raise(this, this.CanDeleteFlowRequested, e); }

		#endregion

		/// <summary>
		/// Unpacks the single value so Utilities.Event.Raise can build fresh args for the proxy's
		/// own subscribers.
		/// </summary>
		private void Raise<TValue>(EventHandler<EventArgs<TValue>> eventHandler, EventArgs<TValue> args) {
			Utilities.Event.Raise(this, eventHandler, args.Value);
		}

		private void Raise<TValue1, TValue2>(EventHandler<EventArgs<TValue1, TValue2>> eventHandler, EventArgs<TValue1, TValue2> args) {
			Utilities.Event.Raise(this, eventHandler, args.Value1, args.Value2);
		}

		#endregion

	}
}
