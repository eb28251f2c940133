/*
 * Keeps the indicator color, scale and speed values for a flow's vertices: one entry per selected
 * vertex, or per vertex of any selection state when the aggregate kind is All. It also lets a
 * caller write one value to all of those vertices at once. The class listens to the flow's vertex
 * add and delete events and to each vertex's selection changes. On any of them it rebuilds three
 * inner aggregate properties from the current applicable vertex styles and raises the matching
 * changed event when a list's contents differ. Each inner property resolves a vertex's value
 * through the vertex style, then the flow style, then the base style. Dispose detaches everything.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core.Extensions;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.Flows.Core.Utilities;

namespace RallaLia.PKM.Flows.Producer
{
   /// <summary>
   /// Holds event subscriptions on the flow and on each of its vertices, so Dispose must be called
   /// to detach them.
   /// </summary>
   public sealed class VertexSelectionVisualizationStyle : IDisposable
   {
      #region Constructors

      /// <summary>
      /// Subscribes before the first cache, so selection changes are tracked from the start; the
      /// initial cache raises nothing that anyone can observe, because no handler can be attached
      /// to this instance's events yet.
      /// </summary>
      public VertexSelectionVisualizationStyle (IFlowVisualizationStyle baseFlowVisualizationStyle, IFlow flow,
                                                AggregateVisualizationStyleKind aggregateVisualizationStyleKind)
      {
         #region Sanity Checks

         Precondition.ArgumentNotNull(baseFlowVisualizationStyle,"baseFlowVisualizationStyle");
         Precondition.ArgumentNotNull(flow,"flow");
         Precondition.ArgumentNotNull(aggregateVisualizationStyleKind,"aggregateVisualizationStyleKind");

         #endregion

         m_BaseFlowVisualizationStyle = baseFlowVisualizationStyle;
         m_Flow = flow;
         m_AggregateVisualizationStyleKind = aggregateVisualizationStyleKind;

         Subscribe(m_Flow);
         CacheAllPropertiesAfterPossibleVertexSelectionMembershipChange();
      }
      #endregion

      #region Public Methods

      /// <summary>
      /// One color per applicable vertex, in the order of m_Flow.Vertices; empty when no vertex
      /// qualifies, for example with nothing selected and a kind other than All.
      /// </summary>
      public IEnumerable<Color> IndicatorColors
      {
         get { return m_IndicatorColorVisualizationProperty.GetEffectiveValues(); }
      }

      public IEnumerable<double> IndicatorScales
      {
         get { return m_IndicatorScaleVisualizationProperty.GetEffectiveValues(); }
      }

      public IEnumerable<double> IndicatorSpeeds
      {
         get { return m_IndicatorSpeedVisualizationProperty.GetEffectiveValues(); }
      }

      /// <summary>
      /// Null is written through as well, which clears each applicable vertex's own value so that
      /// reads fall back to the flow style and then the base style; with no applicable vertex
      /// nothing changes.
      /// </summary>
      public void SetIndicatorColor(Color? value)
      {
         m_IndicatorColorVisualizationProperty.SetEffectiveValue(value);
      }

      public void SetIndicatorScale(double? value)
      {
         m_IndicatorScaleVisualizationProperty.SetEffectiveValue(value);
      }

      public void SetIndicatorSpeed(double? value)
      {
         m_IndicatorSpeedVisualizationProperty.SetEffectiveValue(value);
      }

      public event EventHandler<EventArgs<IEnumerable<Color>,IEnumerable<Color>>> IndicatorColorsChanged;

      public event EventHandler<EventArgs<IEnumerable<double>,IEnumerable<double>>> IndicatorScalesChanged;

      public event EventHandler<EventArgs<IEnumerable<double>,IEnumerable<double>>> IndicatorSpeedsChanged;

      /// <summary>
      /// Fields are nulled after disposal so a second call skips them.
      /// </summary>
      public void Dispose()
      {
         if (m_IndicatorColorVisualizationProperty != null)
         {
            m_IndicatorColorVisualizationProperty.Dispose();
            m_IndicatorColorVisualizationProperty = null;
         }

         if (m_IndicatorScaleVisualizationProperty != null)
         {
            m_IndicatorScaleVisualizationProperty.Dispose();
            m_IndicatorScaleVisualizationProperty = null;
         }

         if (m_IndicatorSpeedVisualizationProperty != null)
         {
            m_IndicatorSpeedVisualizationProperty.Dispose();
            m_IndicatorSpeedVisualizationProperty = null;
         }

         Unsubscribe(m_Flow);
      }

      #endregion

      #region Data

      /// <summary>
      /// Last-resort source of values when neither a vertex style nor the flow style sets one.
      /// </summary>
      private readonly IFlowVisualizationStyle m_BaseFlowVisualizationStyle;
      private readonly IFlow m_Flow;
      private readonly AggregateVisualizationStyleKind m_AggregateVisualizationStyleKind;

      /// <summary>
      /// Each of these is replaced by a new instance on every membership change rather than updated
      /// in place, and it is null only after Dispose.
      /// </summary>
      private CascadingAggregateVisualizationProperty<Color> m_IndicatorColorVisualizationProperty;
      private CascadingAggregateVisualizationProperty<double> m_IndicatorScaleVisualizationProperty;
      private CascadingAggregateVisualizationProperty<double> m_IndicatorSpeedVisualizationProperty;

      #endregion

      #region Event Handlers

      /// <summary>
      /// Recomputes first so the new vertex counts if it qualifies, then hooks its selection
      /// changes so later toggles are noticed.
      /// </summary>
      private void HandleFlowVertexAdded(object sender, EventArgs<IFlowVertex> e)
      {
         CacheAllPropertiesAfterPossibleVertexSelectionMembershipChange();
         Subscribe(e.Value);
      }

      /// <summary>
      /// The same applicable list feeds all three properties, and each one copies it. With kind
      /// All, selection is ignored and every vertex's style is included.
      /// </summary>
      private void CacheAllPropertiesAfterPossibleVertexSelectionMembershipChange()
      {
         List<IFlowVisualizationStyle> applicableStyles = new List<IFlowVisualizationStyle>();

         foreach (IFlowVertex flowVertex in m_Flow.Vertices)
         {
            if (flowVertex.IsSelected || (m_AggregateVisualizationStyleKind == AggregateVisualizationStyleKind.All))
            {
               applicableStyles.Add(flowVertex.VisualizationStyle);
            }
         }

         CachePropertyAfterPossibleVertexSelectionMembershipChange(applicableStyles,
                                                                   ref m_IndicatorColorVisualizationProperty,
                                                                   (style, handler) => style.IndicatorColorChanged += handler,
                                                                   (style, handler) => style.IndicatorColorChanged -= handler,
                                                                   (style) => style.IndicatorColor,
                                                                   (style,val) => style.IndicatorColor = val,
                                                                   () => IndicatorColorsChanged);
         CachePropertyAfterPossibleVertexSelectionMembershipChange(applicableStyles,
                                                                   ref m_IndicatorScaleVisualizationProperty,
                                                                   (style, handler) => style.IndicatorScaleChanged += handler,
                                                                   (style, handler) => style.IndicatorScaleChanged -= handler,
                                                                   (style) => style.IndicatorScale,
                                                                   (style, val) => style.IndicatorScale = val,
                                                                   () => IndicatorScalesChanged);
         CachePropertyAfterPossibleVertexSelectionMembershipChange(applicableStyles,
                                                                   ref m_IndicatorSpeedVisualizationProperty,
                                                                   (style, handler) => style.IndicatorSpeedChanged += handler,
                                                                   (style, handler) => style.IndicatorSpeedChanged -= handler,
                                                                   (style) => style.IndicatorSpeed,
                                                                   (style,val) => style.IndicatorSpeed = val,
                                                                   () => IndicatorSpeedsChanged);
      }

      /// <summary>
      /// Snapshots the old values, disposes the old property so it stops listening to the old style
      /// set, then builds a replacement over the new styles and forwards its later changes.
      /// Example: selected A (red) and B (blue) give [red, blue]; deselecting B gives [red], so the
      /// event fires with old [red, blue] and new [red]. Swapping A for a red vertex C leaves
      /// [red], so no event fires.
      /// </summary>
      private void CachePropertyAfterPossibleVertexSelectionMembershipChange<TValue>(IEnumerable<IFlowVisualizationStyle> applicableStyles,
                                                                                     ref CascadingAggregateVisualizationProperty<TValue> cascadingAggregateVisualizationProperty,
                                                                                     CascadingAggregateVisualizationProperty<TValue>.ManagePropertyChangedSubscription subscribePropertyChanged,
                                                                                     CascadingAggregateVisualizationProperty<TValue>.ManagePropertyChangedSubscription unsubscribePropertyChanged,
                                                                                     Getter<TValue> getter,
                                                                                     Setter<TValue> setter,
                                                                                     GetPropertyChangedEvent<TValue> propertyChangedEventGetter)
                                                                                      where  TValue:struct
      {
         // Need to cache the old value because after the property is recreated that value will be lost.
         List<TValue> oldValues = cascadingAggregateVisualizationProperty != null
                                  ? new List<TValue>(cascadingAggregateVisualizationProperty.GetEffectiveValues())
                                  : new List<TValue>();

         // Disposing detaches the old property's handlers from the styles; without it, style edits
         // would keep updating a property that is no longer read.
         if (cascadingAggregateVisualizationProperty != null)
         {
            cascadingAggregateVisualizationProperty.Dispose();
         }

         // The flow's own style is passed as the fallback between each vertex style and the base
         // style.
         cascadingAggregateVisualizationProperty = new CascadingAggregateVisualizationProperty<TValue>(m_BaseFlowVisualizationStyle,
                                                                                                       subscribePropertyChanged,
                                                                                                       unsubscribePropertyChanged,
                                                                                                       m_Flow.VisualizationStyle,
                                                                                                       applicableStyles,
                                                                                                       getter,
                                                                                                       setter);
         // Carries later changes (style edits or SetEffectiveValue calls) out through the outer
         // event; the getter lambda reads the event field at raise time, so subscribers added
         // after this point are included.
         cascadingAggregateVisualizationProperty.EffectiveValuesChanged += (sender, args) =>
         {
            Event.Raise(this,
                        propertyChangedEventGetter(),
                        args.Value1,
                        args.Value2);
         };

         List<TValue> newValues = new List<TValue>(cascadingAggregateVisualizationProperty.GetEffectiveValues());
         // Catches changes caused by the membership change itself, which the new property cannot
         // report because it starts without an old state.
         if (!oldValues.AreEqual(newValues))
         {
            Event.Raise(this,
                        propertyChangedEventGetter(),
                        oldValues,
                        newValues);
         }
      }

      /// <summary>
      /// Detaches before the deletion completes; the recompute is left to HandleFlowVertexDeleted.
      /// </summary>
      private void HandleFlowVertexDeleting(object sender, EventArgs<IFlowVertex> e)
      {
         Unsubscribe(e.Value);
      }

      /// <summary>
      /// Rebuilds after the deletion so the removed vertex's style is dropped from the applicable
      /// set.
      /// </summary>
      private void HandleFlowVertexDeleted(object sender, System.EventArgs e)
      {
         CacheAllPropertiesAfterPossibleVertexSelectionMembershipChange();
      }

      #region Managing event subscription.
      /// <summary>
      /// Hooks the flow-level events and every vertex present now; vertices added later are hooked
      /// in HandleFlowVertexAdded.
      /// </summary>
      private void Subscribe(IFlow flow)
      {
         flow.VertexAdded += HandleFlowVertexAdded;
         flow.VertexDeleting += HandleFlowVertexDeleting;
         flow.VertexDeleted += HandleFlowVertexDeleted;

         foreach(IFlowVertex flowVertex in flow.Vertices)
         {
            Subscribe(flowVertex);
         }
      }

      /// <summary>
      /// Mirrors Subscribe(IFlow), detaching the flow events and each current vertex.
      /// </summary>
      private void Unsubscribe(IFlow flow)
      {
         flow.VertexAdded -= HandleFlowVertexAdded;
         flow.VertexDeleting -= HandleFlowVertexDeleting;
         flow.VertexDeleted -= HandleFlowVertexDeleted;

         foreach (IFlowVertex flowVertex in flow.Vertices)
         {
            Unsubscribe(flowVertex);
         }
      }

      private void Subscribe(IFlowVertex flowVertex)
      {
         flowVertex.IsSelectedChanged += HandleFlowVertexIsSelectedChanged;
      }

      private void Unsubscribe(IFlowVertex flowVertex)
      {
         flowVertex.IsSelectedChanged -= HandleFlowVertexIsSelectedChanged;
      }
      #endregion

      /// <summary>
      /// Any selection toggle rebuilds all three properties. With kind All the applicable set stays
      /// the same, so the comparison usually finds equal lists and raises nothing.
      /// </summary>
      private void HandleFlowVertexIsSelectedChanged(object sender, EventArgs<bool> e)
      {
         CacheAllPropertiesAfterPossibleVertexSelectionMembershipChange();
      }
      #endregion

      #region CascadingAggregateVisualizationProperty Class
      /// <summary>
      /// Aggregates one nullable style property over a fixed list of applicable styles. It listens
      /// for that property's change on each applicable style and on the fallback style, and
      /// recomputes its effective list when any of them fires. The base style is read but not
      /// subscribed to.
      /// </summary>
      private class CascadingAggregateVisualizationProperty<TValue> : IDisposable  where TValue:struct
      {
         /// <summary>
         /// Lets the caller choose which style event to attach to or detach from, since a C# event
         /// cannot itself be passed as a value.
         /// </summary>
         public delegate void ManagePropertyChangedSubscription(IFlowVisualizationStyle style,
                                                                EventHandler<EventArgs<TValue?, TValue?>> changedHandler);

         #region Constructors

         public CascadingAggregateVisualizationProperty(IFlowVisualizationStyle baseStyle,
                                                        ManagePropertyChangedSubscription subscribePropertyChanged,
                                                        ManagePropertyChangedSubscription unsubscribePropertyChanged,
                                                        IFlowVisualizationStyle fallbackStyle,
                                                        IEnumerable<IFlowVisualizationStyle> applicableStyles,
                                                        Getter<TValue> getter,
                                                        Setter<TValue> setter)
         {
            m_BaseStyle = baseStyle;
            m_SubscribePropertyChanged = subscribePropertyChanged;
            m_UnsubscribePropertyChanged = unsubscribePropertyChanged;

            m_FallbackStyle = fallbackStyle;
            // The fallback is watched because a vertex with no value of its own takes the
            // fallback's value, so a flow-level change alters that vertex's effective value.
            m_SubscribePropertyChanged(m_FallbackStyle,HandleStylePropertyChanged);

            m_ApplicableStyles = new List<IFlowVisualizationStyle>(applicableStyles);
            m_Getter = getter;
            m_Setter = setter;

            foreach (IFlowVisualizationStyle flowVisualizationStyle in m_ApplicableStyles)
            {
               m_SubscribePropertyChanged(flowVisualizationStyle,HandleStylePropertyChanged);
            }

            // Fills the list before any caller can read it; the change event this may raise has no
            // subscribers yet.
            UpdateEffectiveValues(false,null);
         }
         #endregion

         #region Public Methods
         public IList<TValue> GetEffectiveValues()
         {
            // A read-only wrapper over the live list, which is cleared and refilled on each
            // update, so a held reference shows later values.
            return m_EffectiveValues.AsReadOnly();
         }

         public void SetEffectiveValue(TValue? value)
         {
            UpdateEffectiveValues(true,value);
         }

         public event EventHandler<EventArgs<IEnumerable<TValue>, IEnumerable<TValue>>> EffectiveValuesChanged;

         public void Dispose()
         {
            foreach(IFlowVisualizationStyle flowVisualizationStyle in m_ApplicableStyles)
            {
               m_UnsubscribePropertyChanged(flowVisualizationStyle,HandleStylePropertyChanged);
            }

            m_UnsubscribePropertyChanged(m_FallbackStyle,HandleStylePropertyChanged);
         }
         #endregion

         #region Data

         private readonly IFlowVisualizationStyle m_BaseStyle;
         private readonly IFlowVisualizationStyle m_FallbackStyle;

         private readonly ManagePropertyChangedSubscription m_SubscribePropertyChanged;
         private readonly ManagePropertyChangedSubscription m_UnsubscribePropertyChanged;
         
         private readonly List<IFlowVisualizationStyle> m_ApplicableStyles; 
         private readonly Getter<TValue> m_Getter;
         private readonly Setter<TValue> m_Setter;

         private readonly List<TValue> m_EffectiveValues = new List<TValue>();
         /// <summary>
         /// Set while an update runs, to absorb style change events that the update's own writes
         /// cause.
         /// </summary>
         private bool m_IsSettingEffectiveValues;

         #endregion

         #region Member Functions

         private void HandleStylePropertyChanged(object sender, EventArgs<TValue?,TValue?> e)
         {
            UpdateEffectiveValues(false,null);
         }

         /// <summary>
         /// An explicit set during an update throws; a passive update during an update returns at
         /// once, because the running update recomputes afterwards. Example: SetEffectiveValue(2.0)
         /// writes to styles A and B, and each write fires a change event whose handler returns
         /// early. One recompute and at most one EffectiveValuesChanged follow. A subscriber of
         /// that event calling SetEffectiveValue would reach the throw, because Raise runs while
         /// the flag is still set.
         /// </summary>
         private void UpdateEffectiveValues(bool isSettingEffectiveValues, TValue? value)
         {
            if (m_IsSettingEffectiveValues && isSettingEffectiveValues)
            {
               throw new InvalidOperationException("Recursive call to explicitly set effective value.");
            }

            if (m_IsSettingEffectiveValues)
            {
               // Return early because we're already updating effective values and will end up naturally 
               // propagating any changes we need through the call in the if-block below.
               return;
            }


            m_IsSettingEffectiveValues = true;
            try
            {
               // Copied because m_EffectiveValues is rebuilt in place below.
               List<TValue> oldValues = new List<TValue>(m_EffectiveValues);

               if (isSettingEffectiveValues)
               {
                  SetEffectiveValuesImpl(value);
               }

               UpdateEffectiveValuesImpl();

               if (!oldValues.AreEqual(m_EffectiveValues))
               {
                  // The old argument is a snapshot, while the new argument is the live list
                  // itself.
                  Event.Raise(this,EffectiveValuesChanged,oldValues,m_EffectiveValues);
               }
            }
            finally
            {
               // Cleared in finally so a throwing setter, getter or subscriber does not leave the
               // property stuck ignoring every later change.
               m_IsSettingEffectiveValues = false;
            }

         }

         /// <summary>
         /// Writes to every applicable style, not to the fallback or base style; with no applicable
         /// styles it returns at once.
         /// </summary>
         private void SetEffectiveValuesImpl(TValue? value)
         {
            if (m_ApplicableStyles.Count == 0)
            {
               return;
            }

            foreach(IFlowVisualizationStyle flowVisualizationStyle in m_ApplicableStyles)
            {
               m_Setter(flowVisualizationStyle,value);
            }
         }

         /// <summary>
         /// Rebuilt in the order of m_ApplicableStyles, giving exactly one entry per applicable
         /// style.
         /// </summary>
         private void UpdateEffectiveValuesImpl()
         {
            m_EffectiveValues.Clear();

            foreach (IFlowVisualizationStyle flowVisualizationStyle in m_ApplicableStyles)
            {
               // Example: vertex null, flow style 2.0, base 1.0 gives 2.0; vertex and flow both
               // null gives 1.0. If the base also returns null, .Value throws
               // InvalidOperationException, so the base style must always supply a value.
               TValue value = m_Getter(flowVisualizationStyle) ??
                              m_Getter(m_FallbackStyle) ??
                              m_Getter(m_BaseStyle).Value;

               m_EffectiveValues.Add(value);
            }
         }
         #endregion
      }
      #endregion

      #region Helpers

      /// <summary>
      /// A null result means the style sets no value at that level, which sends resolution on to
      /// the next style.
      /// </summary>
      private delegate Nullable<T> Getter<T>(IFlowVisualizationStyle style) where T:struct;

      private delegate void Setter<T>(IFlowVisualizationStyle style, Nullable<T> val) where T: struct;

      /// <summary>
      /// Returns the outer event's current delegate, so raising uses whoever is subscribed at that
      /// moment.
      /// </summary>
      private delegate EventHandler<EventArgs<IEnumerable<TValue>, IEnumerable<TValue>>> GetPropertyChangedEvent<TValue>()  where TValue:struct;
      #endregion
   }
}
