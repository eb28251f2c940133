/*
 * Defines a set of framework events. Each is a class that keeps its own listener list and a nested
 * argument type, so a sender can raise it through the general IEvent and IEventArgument interfaces
 * while listeners receive a strongly typed payload. AddListener merges a listener into a private
 * multicast delegate. Invoke casts the general argument to the event's own Arguments class and
 * calls each registered listener in the order it was added, and RemoveListener takes one off
 * again. Each Arguments wraps a Values object, or for InvalidateRegion a rectangle directly, and
 * exposes it both as object and as its exact type. Listener lists are instance fields, so a
 * listener only hears the event object it was added to.
 */
using System;
namespace RallaLia.PKM.Framework.Events {
    /// <summary>
    /// DisableCallouts.
    /// Event sent when a document gets deactivated.
    /// </summary>
    public class DisableCallouts : RallaLia.PKM.Events.IEvent{
        
        /// <summary>
        /// Argument passed to DisableCallouts listeners; it only holds a Values object and hands it
        /// out through both ValueObject properties, so the typed and untyped views always return
        /// the same instance.
        /// </summary>
        public class Arguments :RallaLia.PKM.Events.IEventArgument{
            
            public class Values 
            {
                /// <summary>
                /// Context given at construction is stored without a check, so it may be null and
                /// listeners reading Context must allow for that.
                /// </summary>
                private RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext m_Context;
                public Values(RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context) 
                {
                    m_Context = context;
                }
                
                public RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext Context 
                {
                    get 
                    {
                        return m_Context;
                    }
                }
            }
            
            /// <summary>
            /// Payload stored exactly as passed; a null Values is accepted here, and listeners then
            /// read null from ValueObject.
            /// </summary>
            private DisableCallouts.Arguments.Values m_Values;
            public Arguments(DisableCallouts.Arguments.Values values) 
            {
                m_Values = values;
            }
            
            /// <summary>
            /// Explicit interface member for callers that only know IEventArgument; it forwards to
            /// the typed property below rather than reading the field, so both paths stay in step
            /// if the typed getter changes.
            /// </summary>
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            public DisableCallouts.Arguments.Values ValueObject 
            {
                get 
                {
                    return m_Values;
                }
            }
        }
        
        /// <summary>
        /// Multicast delegate holding every listener of this instance; null means no listeners,
        /// which Invoke and RemoveListener test before use.
        /// </summary>
        private DisableCallouts.Delegate m_MethodPointers;
        
        /// <summary>
        /// Listeners must match this signature exactly, because AddListener casts the combined
        /// result to this type. Inside this class the nested name Delegate hides System.Delegate,
        /// which is why the methods below spell out System.Delegate.
        /// </summary>
        public delegate void Delegate(object sender, DisableCallouts.Arguments arguments);
        
        /// <summary>
        /// With no listeners this returns at once without looking at the argument, so even a
        /// wrongly typed argument causes no error then. Otherwise it calls each listener in the
        /// order added; if one throws, later listeners are skipped and the exception reaches the
        /// caller.
        /// </summary>
        public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    // The cast throws InvalidCastException when some other event's Arguments is
                    // passed; a null argument passes the cast and is handed to listeners as null.
                    m_MethodPointers(sender, ((DisableCallouts.Arguments)(arguments)));
                }
            }
            catch (System.InvalidCastException ) 
            {
                // Rethrows the cast failure unchanged, so the caller sees the same exception and
                // stack as if there were no handler at all.
                throw;
            }
        }
        
        /// <summary>
        /// Adding the same method twice makes it run twice per Invoke. With an empty list Combine
        /// returns the given delegate itself, so one of another type fails at the cast with
        /// InvalidCastException; with a non-empty list Combine rejects a mismatched type with
        /// ArgumentException. A null argument leaves the list unchanged.
        /// </summary>
        public void AddListener(System.Delegate delegateObject) 
        {
            try 
            {
                m_MethodPointers = (DisableCallouts.Delegate)(System.Delegate.Combine(m_MethodPointers, delegateObject));
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void RemoveListener(System.Delegate delegateObject) 
        {
            try 
            {
                // Remove takes off only the last matching entry, so a listener added twice needs
                // two calls; when the final listener goes the result is null and the event is back
                // to having none.
                if ((m_MethodPointers != null)) 
                {
                    m_MethodPointers = (DisableCallouts.Delegate)(System.Delegate.Remove(m_MethodPointers, delegateObject));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
    }
    
    /// <summary>
    /// DisplacementChanged.
    /// </summary>
    public class DisplacementChanged : RallaLia.PKM.Events.IEvent {
        
        /// <summary>
        /// Argument type for DisplacementChanged, with the same shape as the other events and a
        /// single double as payload.
        /// </summary>
        public class Arguments :RallaLia.PKM.Events.IEventArgument
        {
            public class Values 
            {
                /// <summary>
                /// Read back through the Displacement property; any double, including NaN, negative
                /// values or infinity, is stored without a range check.
                /// </summary>
                private double m_Displayment;
                public Values(double displayment) 
                {
                    m_Displayment = displayment;
                }
                
                public double Displacement 
                {
                    get 
                    {
                        return m_Displayment;
                    }
                }
            }
            
            private DisplacementChanged.Arguments.Values m_Values;
            public Arguments(DisplacementChanged.Arguments.Values values) 
            {
                m_Values = values;
            }
            
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            public DisplacementChanged.Arguments.Values ValueObject 
            {
                get 
                {
                    return m_Values;
                }
            }
        }
        
        /// <summary>
        /// Listener list for this instance, null until the first successful AddListener.
        /// </summary>
        private DisplacementChanged.Delegate m_MethodPointers;
        
        public delegate void Delegate(object sender, DisplacementChanged.Arguments arguments);
        
        /// <summary>
        /// Same dispatch rule as the other events: a no-op without listeners; otherwise the
        /// argument must be a DisplacementChanged.Arguments or the cast fails.
        /// </summary>
        public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    m_MethodPointers(sender, ((DisplacementChanged.Arguments)(arguments)));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void AddListener(System.Delegate delegateObject) 
        {
            try 
            {
                // Combine appends the new listener at the end, and that insertion order is the
                // order Invoke later calls them in.
                m_MethodPointers = (DisplacementChanged.Delegate)(System.Delegate.Combine(m_MethodPointers, delegateObject));
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void RemoveListener(System.Delegate delegateObject) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    // The null check above only skips a call that would otherwise also yield null;
                    // removing a delegate that was never added leaves the list as it was.
                    m_MethodPointers = (DisplacementChanged.Delegate)(System.Delegate.Remove(m_MethodPointers, delegateObject));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
    }
    
    /// <summary>DisplayDeviceReinitialized.</summary>
    public class DisplayDeviceReinitialized : RallaLia.PKM.Events.IEvent {
        
        /// <summary>
        /// Argument for DisplayDeviceReinitialized, carrying the driver information handed in by
        /// the sender.
        /// </summary>
        public class Arguments :RallaLia.PKM.Events.IEventArgument
        {
            public class Values 
            {
                /// <summary>
                /// Driver description kept by reference; the Values object performs no copy and no
                /// validation, so a null driver reaches listeners as null.
                /// </summary>
                private RallaLia.Extensibility.N3D.IDriverInfo m_Driver;
                public Values(RallaLia.Extensibility.N3D.IDriverInfo driver) 
                {
                    m_Driver = driver;
                }
                
                public RallaLia.Extensibility.N3D.IDriverInfo Driver 
                {
                    get 
                    {
                        return m_Driver;
                    }
                }
            }
            
            private DisplayDeviceReinitialized.Arguments.Values m_Values;
            public Arguments(DisplayDeviceReinitialized.Arguments.Values values) 
            {
                m_Values = values;
            }
            
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            public DisplayDeviceReinitialized.Arguments.Values ValueObject 
            {
                get 
                {
                    return m_Values;
                }
            }
        }
        
        /// <summary>
        /// The list is per instance, so listeners must be added to the same
        /// DisplayDeviceReinitialized object that the sender later invokes.
        /// </summary>
        private DisplayDeviceReinitialized.Delegate m_MethodPointers;
        
        public delegate void Delegate(object sender, DisplayDeviceReinitialized.Arguments arguments);
        
        public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    // An exception from a listener ends delivery to the remaining listeners and
                    // leaves Invoke, since only InvalidCastException is caught and that too is
                    // rethrown.
                    m_MethodPointers(sender, ((DisplayDeviceReinitialized.Arguments)(arguments)));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void AddListener(System.Delegate delegateObject) 
        {
            try 
            {
                // The cast of the combined delegate is what enforces the listener signature; a
                // handler with another parameter list cannot be stored here.
                m_MethodPointers = (DisplayDeviceReinitialized.Delegate)(System.Delegate.Combine(m_MethodPointers, delegateObject));
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void RemoveListener(System.Delegate delegateObject) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    m_MethodPointers = (DisplayDeviceReinitialized.Delegate)(System.Delegate.Remove(m_MethodPointers, delegateObject));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
    }
    
    /// <summary>DisplayUpdated.
    /// </summary>
    public class DisplayUpdated : RallaLia.PKM.Events.IEvent {
        
        public class Arguments :RallaLia.PKM.Events.IEventArgument
        {
            /// <summary>
            /// Holds the control that was updated together with the affected region; both are fixed
            /// at construction because the properties only have getters.
            /// </summary>
            public class Values 
            {
                private System.Windows.Forms.Control m_Control;
                private RallaLia.Extensibility.N3D.IRect2D m_Region;
                public Values(System.Windows.Forms.Control control, RallaLia.Extensibility.N3D.IRect2D region) 
                {
                    m_Control = control;
                    // Region is stored separately from the control, so a listener can restrict its
                    // work to that rectangle; nothing checks that it lies inside the control.
                    m_Region = region;
                }
                
                public System.Windows.Forms.Control Control 
                {
                    get 
                    {
                        return m_Control;
                    }
                }
                
                public RallaLia.Extensibility.N3D.IRect2D Region 
                {
                    get 
                    {
                        return m_Region;
                    }
                }
            }
            
            private DisplayUpdated.Arguments.Values m_Values;
            public Arguments(DisplayUpdated.Arguments.Values values) 
            {
                m_Values = values;
            }
            
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            public DisplayUpdated.Arguments.Values ValueObject 
            {
                get 
                {
                    return m_Values;
                }
            }
        }
        
        /// <summary>
        /// Listener list; each registered handler receives the identical Arguments instance during
        /// one Invoke.
        /// </summary>
        private DisplayUpdated.Delegate m_MethodPointers;
        
        public delegate void Delegate(object sender, DisplayUpdated.Arguments arguments);
        
        public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    // All listeners share this one Arguments, so the Control and Region they read
                    // are the same objects the sender passed in.
                    m_MethodPointers(sender, ((DisplayUpdated.Arguments)(arguments)));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void AddListener(System.Delegate delegateObject) 
        {
            try 
            {
                // A handler registered twice is repainted or notified twice per Invoke, as Combine
                // does not filter duplicates.
                m_MethodPointers = (DisplayUpdated.Delegate)(System.Delegate.Combine(m_MethodPointers, delegateObject));
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void RemoveListener(System.Delegate delegateObject) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    m_MethodPointers = (DisplayUpdated.Delegate)(System.Delegate.Remove(m_MethodPointers, delegateObject));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
    }
    
    /// <summary> DoubleClickPart. Sent when user performes a double click on a part</summary>
    public class DoubleClickPart : RallaLia.PKM.Events.IEvent 
    {
        /// <summary> Arguments </summary>
        public class Arguments : RallaLia.PKM.Events.IEventArgument 
        {
            /// <summary> Arguments. Values </summary>
            public class Values 
            {
                /// <summary>
                /// The constructor takes the context first and the part second, the reverse of
                /// these field declarations; swapping the arguments would not compile, since the
                /// two parameter types differ.
                /// </summary>
                private RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode m_Part;
                private RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext m_Context;
                
                /// <summary> Values </summary>
                public Values(RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context, RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode part) 
                {
                    m_Part = part;
                    m_Context = context;
                }
                
                public RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode Part 
                {
                    get 
                    {
                        return m_Part;
                    }
                }
                
                public RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext Context 
                {
                    get 
                    {
                        return m_Context;
                    }
                }
            }
            /// <summary>
            /// Payload stored as passed, with no null check.
            /// </summary>
            private DoubleClickPart.Arguments.Values m_Values;
            public Arguments(DoubleClickPart.Arguments.Values values) 
            {
                m_Values = values;
            }
            
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            public DoubleClickPart.Arguments.Values ValueObject 
            {
                get 
                {
                    return m_Values;
                }
            }
        }
        /// <summary>Delegate definition.</summary>
        public delegate void DoubleClickPartDelegate(object Sender, DoubleClickPart.Arguments args);
        /// <summary>
        /// Here the delegate type has its own name, DoubleClickPartDelegate, so the bare Delegate
        /// used in AddListener and RemoveListener resolves to System.Delegate through the using
        /// directive at the top.
        /// </summary>
        private DoubleClickPartDelegate m_MethodPointers;
        
        /// <summary>Calls the event. </summary>
        /// <param name="sender">Object that sends the event.</param>
        /// <param name="eventArgs">Arguments to pass in the event.</param>
        public void Invoke(object sender , RallaLia.PKM.Events.IEventArgument eventArgs) 
        {
            // Unlike most events here, an ApplicationException thrown by a listener is swallowed:
            // listeners after the one that threw are skipped, yet the caller sees no error. An
            // InvalidCastException from a wrong argument type is not caught and still propagates.
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    // Cast to this class's own Arguments; a null argument is passed on to
                    // listeners as null.
                    m_MethodPointers(sender, ((Arguments)(eventArgs)));
                }
            }
            catch (ApplicationException) 
            {
            }
        }
        
        /// <summary>Add a new listener for this event.</summary>
        /// <param name="delegateObject">Pointer to the Delegate that started observing this event.</param>
        public void AddListener(Delegate delegateObject) 
        {
            // When the list is empty, a delegate of the wrong type makes the cast throw
            // InvalidCastException, which is caught, so the listener is dropped silently and the
            // list keeps its previous value. With a non-empty list, the ArgumentException from
            // Combine is not caught.
            try 
            {
                m_MethodPointers = (DoubleClickPartDelegate)(Delegate.Combine(m_MethodPointers, delegateObject));
            }
            catch(InvalidCastException)
            {
            }
        }
        
        /// <summary>Removes a new listener for this event.</summary>
        /// <param name="delegateObject">Pointer to the Delegate that stopped observing this event.</param>
        public void RemoveListener(System.Delegate delegateObject) 
        {
            try 
            {
                // No null test is needed because Remove with a null source returns null, so
                // removing from an empty list just leaves it empty; any InvalidCastException is
                // swallowed and the list is unchanged.
                m_MethodPointers = (DoubleClickPartDelegate)(Delegate.Remove(m_MethodPointers, delegateObject));
            }
            catch(InvalidCastException)
            {
            }
        }
    }
    
    /// <summary> An Event that is sent when the user signals system that he does not want to perfrom any operation.</summary>
    public class EscapeKeyPressed : RallaLia.PKM.Events.IEvent 
    {
        /// <summary> Arguments </summary>
        public class Arguments : RallaLia.PKM.Events.IEventArgument 
        {
            /// <summary> EscapeKeyPressed. Values </summary>
            public class Values 
            {
                /// <summary> Values </summary>
                public Values() {}
            }
            /// <summary>
            /// Values has no members, so listeners learn only that the event was raised; a null
            /// Values is accepted as well.
            /// </summary>
            private EscapeKeyPressed.Arguments.Values m_Values;
            public Arguments(EscapeKeyPressed.Arguments.Values values) 
            {
                m_Values = values;
            }
            
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            public EscapeKeyPressed.Arguments.Values ValueObject 
            {
                get 
                {
                    return m_Values;
                }
            }
        }
        /// <summary>Delegate definition.</summary>
        public delegate void EscapeKeyPressedDelegate(object Sender, EscapeKeyPressed.Arguments args);
        /// <summary>
        /// Listener list for EscapeKeyPressed; registration and dispatch follow the same pattern as
        /// DoubleClickPart, including its swallowed exceptions.
        /// </summary>
        private EscapeKeyPressedDelegate m_MethodPointers;
        
        /// <summary>Calls the event. </summary>
        /// <param name="sender">Object that sends the event.</param>
        /// <param name="eventArgs">Arguments to pass in the event.</param>
        public void Invoke(object sender , RallaLia.PKM.Events.IEventArgument eventArgs) 
        {
            // An ApplicationException from one listener ends dispatch quietly, so listeners added
            // after it are not called and the sender is not told.
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    // The argument must be EscapeKeyPressed.Arguments; any other IEventArgument
                    // type escapes Invoke as InvalidCastException because only
                    // ApplicationException is caught.
                    m_MethodPointers(sender, ((Arguments)(eventArgs)));
                }
            }
            catch (ApplicationException) 
            {
            }
        }
        
        /// <summary>Add a new listener for this event.</summary>
        /// <param name="delegateObject">Pointer to the Delegate that started observing this event.</param>
        public void AddListener(Delegate delegateObject) 
        {
            try 
            {
                // A failed cast leaves the list as it was without any error reaching the caller,
                // so a listener with the wrong signature simply never fires.
                m_MethodPointers = (EscapeKeyPressedDelegate)(Delegate.Combine(m_MethodPointers, delegateObject));
            }
            catch(InvalidCastException)
            {
            }
        }
        
        /// <summary>Removes a new listener for this event.</summary>
        /// <param name="delegateObject">Pointer to the Delegate that stopped observing this event.</param>
        public void RemoveListener(System.Delegate delegateObject) 
        {
            try 
            {
                // Removing from an empty list is harmless here since Remove with a null source
                // returns null.
                m_MethodPointers = (EscapeKeyPressedDelegate)(Delegate.Remove(m_MethodPointers, delegateObject));
            }
            catch(InvalidCastException)
            {
            }
        }
    }
    
    /// <summary>ExtensionAssemblyLoaded.   Event sent when a new extension dll has been loaded.</summary>
    public class ExtensionAssemblyLoaded : RallaLia.PKM.Events.IEvent {
        
        public class Arguments :RallaLia.PKM.Events.IEventArgument
        {
            public class Values 
            {
                /// <summary>
                /// Starts as an empty string, but the constructor always replaces it with the
                /// checked location.
                /// </summary>
                private string m_AssemblyLocation = "";
                /// <summary>
                /// A separate list built from the caller's list: later additions or removals in the
                /// caller's list do not change what listeners see, while the manager objects
                /// themselves are shared.
                /// </summary>
                private System.Collections.ArrayList m_LoadedExtensionManagers;
                public Values(string location, System.Collections.ArrayList extensionManagers) 
                {
                    // The location must be neither null nor empty, and the manager list must not
                    // be null; an empty list is allowed. Failures are reported through
                    // Precondition.Check.
                    RallaLia.PKM.Diagnostics.Precondition.Check(((location != null) 
                                    && (location != string.Empty)), "ExtensionAssemblyLoaded: location string is not valid.");
                    RallaLia.PKM.Diagnostics.Precondition.Check((extensionManagers != null), "ExtensionAssemblyLoaded: extension managers list is not valid.");
                    // create a new string for the location
                    m_AssemblyLocation = location;
                    // create a new collection based on original extension managers
                    m_LoadedExtensionManagers = new System.Collections.ArrayList(extensionManagers);
                    // Confirms that the stored location is the caller's string and that the new
                    // list exists before the object is used.
                    RallaLia.PKM.Diagnostics.Postcondition.Check((m_AssemblyLocation == location), "LoadExtensionAssembly: location string creation error.");
                    RallaLia.PKM.Diagnostics.Postcondition.Check((m_LoadedExtensionManagers != null), "ExtensionAssemblyLoaded: extension managers list creation error");
                }
                
                
                public string AssemblyLocation 
                {
                    get 
                    {
                        return m_AssemblyLocation;
                    }
                }
                
                /// <summary>
                /// Returns the internal list itself, so a listener that adds or removes entries
                /// changes it for every listener called after it.
                /// </summary>
                public System.Collections.ArrayList ExtensionManagers 
                {
                    get 
                    {
                        return m_LoadedExtensionManagers;
                    }
                }
            }
            
            private ExtensionAssemblyLoaded.Arguments.Values m_Values;
            public Arguments(ExtensionAssemblyLoaded.Arguments.Values values) 
            {
                m_Values = values;
            }
            
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            public ExtensionAssemblyLoaded.Arguments.Values ValueObject 
            {
                get 
                {
                    return m_Values;
                }
            }
        }
        
        private ExtensionAssemblyLoaded.Delegate m_MethodPointers;
        
        public delegate void Delegate(object sender, ExtensionAssemblyLoaded.Arguments arguments);
        
        public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    // Invoked with a wrong argument type this throws, but only when at least one
                    // listener is registered.
                    m_MethodPointers(sender, ((ExtensionAssemblyLoaded.Arguments)(arguments)));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void AddListener(System.Delegate delegateObject) 
        {
            try 
            {
                // Same registration rule as the other events: listeners must be
                // ExtensionAssemblyLoaded.Delegate instances.
                m_MethodPointers = (ExtensionAssemblyLoaded.Delegate)(System.Delegate.Combine(m_MethodPointers, delegateObject));
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void RemoveListener(System.Delegate delegateObject) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    m_MethodPointers = (ExtensionAssemblyLoaded.Delegate)(System.Delegate.Remove(m_MethodPointers, delegateObject));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
    }
    
    /// <summary>ExtensionsLoaded.   Event sent extensions were loaded from folder.</summary>
    public class ExtensionsLoaded : RallaLia.PKM.Events.IEvent {
        
        public class Arguments :RallaLia.PKM.Events.IEventArgument
        {
            /// <summary>
            /// Empty payload: listeners learn only that the event was raised and receive no details
            /// with it.
            /// </summary>
            public class Values 
            {
                public Values() 
                {
                }
                
            }
            
            /// <summary>
            /// Holds the empty Values; null is accepted as well, since nothing reads members from
            /// it.
            /// </summary>
            private ExtensionsLoaded.Arguments.Values m_Values;
            public Arguments(ExtensionsLoaded.Arguments.Values values) 
            {
                m_Values = values;
            }
            
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            public ExtensionsLoaded.Arguments.Values ValueObject 
            {
                get 
                {
                    return m_Values;
                }
            }
        }
        
        private ExtensionsLoaded.Delegate m_MethodPointers;
        
        public delegate void Delegate(object sender, ExtensionsLoaded.Arguments arguments);
        
        public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    // Listeners are called in registration order with the same Arguments object.
                    m_MethodPointers(sender, ((ExtensionsLoaded.Arguments)(arguments)));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void AddListener(System.Delegate delegateObject) 
        {
            try 
            {
                // Combine with a null list returns the new delegate, so the first registration
                // simply becomes the whole list.
                m_MethodPointers = (ExtensionsLoaded.Delegate)(System.Delegate.Combine(m_MethodPointers, delegateObject));
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void RemoveListener(System.Delegate delegateObject) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    m_MethodPointers = (ExtensionsLoaded.Delegate)(System.Delegate.Remove(m_MethodPointers, delegateObject));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
    }
    
    /// <summary>GuideChanged.   Event sent when a new Guide has been assigned to the system.</summary>
    public class GuideChanged : RallaLia.PKM.Events.IEvent {
        
        public class Arguments :RallaLia.PKM.Events.IEventArgument
        {
            public class Values 
            {
                /// <summary>
                /// The guide is held through the IGuide interface, whereas GuideModified below
                /// carries the concrete Guide class instead.
                /// </summary>
                private RallaLia.Extensibility.KnowledgeObject.IGuide m_Guide;
                public Values(RallaLia.Extensibility.KnowledgeObject.IGuide guide) 
                {
                    m_Guide = guide;
                }
                
                public RallaLia.Extensibility.KnowledgeObject.IGuide Guide 
                {
                    get 
                    {
                        return m_Guide;
                    }
                }
            }
            
            private GuideChanged.Arguments.Values m_Values;
            public Arguments(GuideChanged.Arguments.Values values) 
            {
                m_Values = values;
            }
            
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            public GuideChanged.Arguments.Values ValueObject 
            {
                get 
                {
                    return m_Values;
                }
            }
        }
        
        /// <summary>
        /// Listener list for this GuideChanged instance, null while nobody listens.
        /// </summary>
        private GuideChanged.Delegate m_MethodPointers;
        
        public delegate void Delegate(object sender, GuideChanged.Arguments arguments);
        
        public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    // A listener exception stops dispatch and propagates to the sender, as only a
                    // cast failure is caught and it is rethrown.
                    m_MethodPointers(sender, ((GuideChanged.Arguments)(arguments)));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void AddListener(System.Delegate delegateObject) 
        {
            try 
            {
                m_MethodPointers = (GuideChanged.Delegate)(System.Delegate.Combine(m_MethodPointers, delegateObject));
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void RemoveListener(System.Delegate delegateObject) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    m_MethodPointers = (GuideChanged.Delegate)(System.Delegate.Remove(m_MethodPointers, delegateObject));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
    }
    
    /// <summary>GuideModified.   Event sent when a user open a guide and modify it, or when he modifies the current guide.</summary>
    public class GuideModified : RallaLia.PKM.Events.IEvent {
        
        public class Arguments :RallaLia.PKM.Events.IEventArgument
        {
            public class Values 
            {
                /// <summary>
                /// Keeps a reference to the concrete Guide; listeners see later changes made to
                /// that object, since no snapshot is taken.
                /// </summary>
                private RallaLia.PKM.Framework.ObjectManagement.GuideManagement.Guide m_Guide;
                public Values(RallaLia.PKM.Framework.ObjectManagement.GuideManagement.Guide guide) 
                {
                    m_Guide = guide;
                }
                
                public RallaLia.PKM.Framework.ObjectManagement.GuideManagement.Guide Guide 
                {
                    get 
                    {
                        return m_Guide;
                    }
                }
            }
            
            private GuideModified.Arguments.Values m_Values;
            public Arguments(GuideModified.Arguments.Values values) 
            {
                m_Values = values;
            }
            
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            public GuideModified.Arguments.Values ValueObject 
            {
                get 
                {
                    return m_Values;
                }
            }
        }
        
        private GuideModified.Delegate m_MethodPointers;
        
        public delegate void Delegate(object sender, GuideModified.Arguments arguments);
        
        public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    // Cast to GuideModified.Arguments; passing GuideChanged.Arguments here fails
                    // with InvalidCastException even though the two events carry similar payloads.
                    m_MethodPointers(sender, ((GuideModified.Arguments)(arguments)));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void AddListener(System.Delegate delegateObject) 
        {
            try 
            {
                // A listener meant for GuideChanged cannot be added here, because the two events
                // use distinct delegate types.
                m_MethodPointers = (GuideModified.Delegate)(System.Delegate.Combine(m_MethodPointers, delegateObject));
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void RemoveListener(System.Delegate delegateObject) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    m_MethodPointers = (GuideModified.Delegate)(System.Delegate.Remove(m_MethodPointers, delegateObject));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
    }
    
    /// <summary>
    /// HelpRequested.
    /// </summary>
    public class HelpRequested : RallaLia.PKM.Events.IEvent {
        
        public class Arguments :RallaLia.PKM.Events.IEventArgument
        {
            public class Values 
            {
                /// <summary>
                /// Initialised empty; the constructor always overwrites it with the checked
                /// namespace.
                /// </summary>
                private string m_RequestObjectNamespace = string.Empty;
                private string m_HelpFileAnchorValue = string.Empty;
                public Values(string namespaceName, string anchor) 
                {
                    // The namespace must be a non-empty string, while the anchor is optional.
                    RallaLia.PKM.Diagnostics.Precondition.Check(((namespaceName != null) 
                                    && (namespaceName != string.Empty)), "HelpRequested: namespaceName is not valid.");
                    // Create a new string for the object namespace.
                    m_RequestObjectNamespace = namespaceName;
                    // Create a new string for the anchor value
                    if ((anchor != null)) 
                    {
                        m_HelpFileAnchorValue = anchor;
                    }
                    else 
                    {
                        m_HelpFileAnchorValue = string.Empty;
                    }
                }
                
                
                public string RequestObjectNamespace 
                {
                    get 
                    {
                        return m_RequestObjectNamespace;
                    }
                }
                
                public string HelpFileAnchorValue 
                {
                    get 
                    {
                        return m_HelpFileAnchorValue;
                    }
                }
            }
            
            private HelpRequested.Arguments.Values m_Values;
            public Arguments(HelpRequested.Arguments.Values values) 
            {
                m_Values = values;
            }
            
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            public HelpRequested.Arguments.Values ValueObject 
            {
                get 
                {
                    return m_Values;
                }
            }
        }
        
        private HelpRequested.Delegate m_MethodPointers;
        
        public delegate void Delegate(object sender, HelpRequested.Arguments arguments);
        
        public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    // Listeners receive both strings through ValueObject; an empty anchor is the
                    // only form in which "no anchor" reaches them.
                    m_MethodPointers(sender, ((HelpRequested.Arguments)(arguments)));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void AddListener(System.Delegate delegateObject) 
        {
            try 
            {
                m_MethodPointers = (HelpRequested.Delegate)(System.Delegate.Combine(m_MethodPointers, delegateObject));
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void RemoveListener(System.Delegate delegateObject) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    m_MethodPointers = (HelpRequested.Delegate)(System.Delegate.Remove(m_MethodPointers, delegateObject));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
    }
    
    /// <summary>HideAllCallouts.   Event sent when a user performs an action in a control and wants all the callouts hidden.</summary>
    public class HideAllCallouts : RallaLia.PKM.Events.IEvent {
        
        public class Arguments :RallaLia.PKM.Events.IEventArgument
        {
            public class Values 
            {
                /// <summary>
                /// Initialised empty, but the constructor assigns the argument without a check, so
                /// passing null leaves it null.
                /// </summary>
                private string m_KnowledgeContextID = string.Empty;
                public Values(string knowledgeContextID) 
                {
                    m_KnowledgeContextID = knowledgeContextID;
                }
                
                public string KnowledgeContextID 
                {
                    get 
                    {
                        return m_KnowledgeContextID;
                    }
                }
            }
            
            private HideAllCallouts.Arguments.Values m_Values;
            public Arguments(HideAllCallouts.Arguments.Values values) 
            {
                // This is the only Arguments constructor here that checks Values for null, so
                // listeners of HideAllCallouts can rely on ValueObject being set when the check
                // stops bad input.
                RallaLia.PKM.Diagnostics.Precondition.Check((values != null), "Values cannot be null.");
                m_Values = values;
            }
            
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            public HideAllCallouts.Arguments.Values ValueObject 
            {
                get 
                {
                    return m_Values;
                }
            }
        }
        
        private HideAllCallouts.Delegate m_MethodPointers;
        
        public delegate void Delegate(object sender, HideAllCallouts.Arguments arguments);
        
        public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments) 
        {
            // No try block here; a wrong argument type still ends in InvalidCastException for the
            // caller, the same outcome the rethrowing handlers of the other events give.
            if ((m_MethodPointers != null)) 
            {
                m_MethodPointers(sender, ((HideAllCallouts.Arguments)(arguments)));
            }
        }
        
        public void AddListener(System.Delegate delegateObject) 
        {
            // Same behaviour as the other events for mismatched delegate types, only without the
            // try block around it.
            m_MethodPointers = (HideAllCallouts.Delegate)(System.Delegate.Combine(m_MethodPointers, delegateObject));
        }
        
        public void RemoveListener(System.Delegate delegateObject) 
        {
            if ((m_MethodPointers != null)) 
            {
                // Remove drops the last matching occurrence; removing the only listener sets the
                // list back to null.
                m_MethodPointers = (HideAllCallouts.Delegate)(System.Delegate.Remove(m_MethodPointers, delegateObject));
            }
        }
    }
    
    /// <summary>
    /// HierarchyNodeMoved.
    /// </summary>
    public class HierarchyNodeMoved : RallaLia.PKM.Events.IEvent {
        
        public class Arguments :RallaLia.PKM.Events.IEventArgument
        {
            /// <summary>
            /// Holds the moved node together with its transformation before and after the move.
            /// </summary>
            public class Values 
            {
                private RallaLia.Extensibility.N3D.IMatrix4x4 m_NewTransformation;
                private RallaLia.Extensibility.N3D.IMatrix4x4 m_OldTransformation;
                private RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.HierarchyNodeBase m_HierarchyNode;
                /// <summary>
                /// The parameter order is node, new, old; both matrices share one type, so swapping
                /// them compiles and silently reverses the move reported to listeners.
                /// </summary>
                public Values(RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.HierarchyNodeBase node, RallaLia.Extensibility.N3D.IMatrix4x4 newTransform, RallaLia.Extensibility.N3D.IMatrix4x4 oldTransform) 
                {
                    m_HierarchyNode = node;
                    m_NewTransformation = newTransform;
                    m_OldTransformation = oldTransform;
                }
                
                public RallaLia.Extensibility.N3D.IMatrix4x4 OldTransformation 
                {
                    get 
                    {
                        return m_OldTransformation;
                    }
                    // These setters make the matrices writable: a listener may replace one, and
                    // every listener called after it, as well as the sender holding the same
                    // Values, sees the replacement.
                    set 
                    {
                        m_OldTransformation = value;
                    }
                }
                
                public RallaLia.Extensibility.N3D.IMatrix4x4 NewTransformation 
                {
                    get 
                    {
                        return m_NewTransformation;
                    }
                    set 
                    {
                        m_NewTransformation = value;
                    }
                }
                
                /// <summary>
                /// Node has no setter, so only the two transformations can be replaced after
                /// construction.
                /// </summary>
                public RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.HierarchyNodeBase Node 
                {
                    get 
                    {
                        return m_HierarchyNode;
                    }
                }
            }
            
            private HierarchyNodeMoved.Arguments.Values m_Values;
            public Arguments(HierarchyNodeMoved.Arguments.Values values) 
            {
                m_Values = values;
            }
            
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            public HierarchyNodeMoved.Arguments.Values ValueObject 
            {
                get 
                {
                    return m_Values;
                }
            }
        }
        
        private HierarchyNodeMoved.Delegate m_MethodPointers;
        
        public delegate void Delegate(object sender, HierarchyNodeMoved.Arguments arguments);
        
        public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    // Listeners run in registration order, which matters here because an earlier
                    // listener can change the transformations a later one reads.
                    m_MethodPointers(sender, ((HierarchyNodeMoved.Arguments)(arguments)));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void AddListener(System.Delegate delegateObject) 
        {
            try 
            {
                m_MethodPointers = (HierarchyNodeMoved.Delegate)(System.Delegate.Combine(m_MethodPointers, delegateObject));
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void RemoveListener(System.Delegate delegateObject) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    m_MethodPointers = (HierarchyNodeMoved.Delegate)(System.Delegate.Remove(m_MethodPointers, delegateObject));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
    }
    
    /// <summary>
    /// HighlightCallout.
    /// Sent from the GuideManager when a callout is clicked.
    /// </summary>
    public class HighlightCallout : RallaLia.PKM.Events.IEvent {
        
        public class Arguments :RallaLia.PKM.Events.IEventArgument
        {
            public class Values 
            {
                /// <summary>
                /// Callout stored as given; the Values object does no checking, so null reaches
                /// listeners unchanged.
                /// </summary>
                private RallaLia.Extensibility.KnowledgeObject.ICallout m_Callout;
                public Values(RallaLia.Extensibility.KnowledgeObject.ICallout callout) 
                {
                    m_Callout = callout;
                }
                
                public RallaLia.Extensibility.KnowledgeObject.ICallout Callout 
                {
                    get 
                    {
                        return m_Callout;
                    }
                }
            }
            
            private HighlightCallout.Arguments.Values m_Values;
            public Arguments(HighlightCallout.Arguments.Values values) 
            {
                m_Values = values;
            }
            
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            public HighlightCallout.Arguments.Values ValueObject 
            {
                get 
                {
                    return m_Values;
                }
            }
        }
        
        private HighlightCallout.Delegate m_MethodPointers;
        
        public delegate void Delegate(object sender, HighlightCallout.Arguments arguments);
        
        public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    // The sender's Arguments must be HighlightCallout.Arguments; the cast is the
                    // only type check on the payload.
                    m_MethodPointers(sender, ((HighlightCallout.Arguments)(arguments)));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void AddListener(System.Delegate delegateObject) 
        {
            try 
            {
                // A listener added twice highlights twice per Invoke, since duplicates are kept.
                m_MethodPointers = (HighlightCallout.Delegate)(System.Delegate.Combine(m_MethodPointers, delegateObject));
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void RemoveListener(System.Delegate delegateObject) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    m_MethodPointers = (HighlightCallout.Delegate)(System.Delegate.Remove(m_MethodPointers, delegateObject));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
    }
    
    /// <summary>
    /// InvalidateRegion.
    /// </summary>
    public class InvalidateRegion : RallaLia.PKM.Events.IEvent {
        
        /// <summary>
        /// Unlike the other events, this Arguments holds the region directly with no Values
        /// wrapper; ValueObject and Region return the same rectangle.
        /// </summary>
        public class Arguments :RallaLia.PKM.Events.IEventArgument
        {
            private RallaLia.Extensibility.N3D.IRect2D m_Region;
            public Arguments(RallaLia.Extensibility.N3D.IRect2D region) 
            {
                m_Region = region;
            }
            
            object RallaLia.PKM.Events.IEventArgument.ValueObject 
            {
                get 
                {
                    return ValueObject;
                }
            }
            
            /// <summary>
            /// The typed ValueObject forwards to Region, so the interface view, this property and
            /// Region all yield one object.
            /// </summary>
            public RallaLia.Extensibility.N3D.IRect2D ValueObject 
            {
                get 
                {
                    return Region;
                }
            }
            
            public RallaLia.Extensibility.N3D.IRect2D Region 
            {
                get 
                {
                    return m_Region;
                }
            }
        }
        /// <summary>
        /// Shared argument whose rectangle runs from the lowest to the highest Int32 coordinate on
        /// both axes, -2147483648 to 2147483647. It is built once when the class is initialised; if
        /// the factory call throws, every later use of InvalidateRegion fails with
        /// TypeInitializationException.
        /// </summary>
        private static readonly InvalidateRegion.Arguments s_All = new InvalidateRegion.Arguments(RallaLia.PKM.N3DServices.N3DFactory.PrimitivesFactory.CreateRect2D(RallaLia.PKM.N3DServices.N3DFactory.PrimitivesFactory.CreateScreenPoint(-2147483648, -2147483648), RallaLia.PKM.N3DServices.N3DFactory.PrimitivesFactory.CreateScreenPoint(2147483647, 2147483647)));
        private InvalidateRegion.Delegate m_MethodPointers;
        
        /// <summary>
        /// Returns the same instance on every call, so listeners must not expect a fresh Arguments;
        /// it has no setters, so one listener cannot replace the region for the others.
        /// </summary>
        public static InvalidateRegion.Arguments InvalidateAll 
        {
            get 
            {
                return s_All;
            }
        }
        
        public delegate void Delegate(object sender, InvalidateRegion.Arguments arguments);
        
        public void Invoke(object sender, RallaLia.PKM.Events.IEventArgument arguments) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    // Passing InvalidateAll here gives every listener the full-range rectangle in
                    // a single call.
                    m_MethodPointers(sender, ((InvalidateRegion.Arguments)(arguments)));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void AddListener(System.Delegate delegateObject) 
        {
            try 
            {
                // Listeners must match InvalidateRegion.Delegate; a mismatched handler is rejected
                // by the cast or by Combine.
                m_MethodPointers = (InvalidateRegion.Delegate)(System.Delegate.Combine(m_MethodPointers, delegateObject));
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
        
        public void RemoveListener(System.Delegate delegateObject) 
        {
            try 
            {
                if ((m_MethodPointers != null)) 
                {
                    m_MethodPointers = (InvalidateRegion.Delegate)(System.Delegate.Remove(m_MethodPointers, delegateObject));
                }
            }
            catch (System.InvalidCastException ) 
            {
                throw;
            }
        }
    }
}
