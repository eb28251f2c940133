/*
 * Holds component instances by contract type for one container in a tree of containers, and
 * creates instances from a shared ContainerConfiguration either on request or automatically once
 * their dependencies can be met. Lookups check the container's own instances first, then walk up
 * through its parents. Automatic resolution works the other way, running in a container and then
 * in its nested containers. Each registration or resolution runs inside a counted tracking scope,
 * and IStartable instances created during it are started only when the outermost scope on that
 * container closes.
 */
namespace RallaLia.PKM.InversionOfControl
{
    
    public class ContainerInstance : RallaLia.PKM.Extensibility.InversionOfControl.IContainerInstance, System.IDisposable
    {
        /// <summary>
        /// Holds instances keyed by the contract they were registered under, so one object can
        /// appear under several keys; Dictionary.Add makes a second entry for the same contract
        /// throw.
        /// </summary>
        readonly System.Collections.Generic.Dictionary<System.Type, System.Object> m_InsertedInstancesByType = new System.Collections.Generic.Dictionary<System.Type, System.Object>();
        /// <summary>
        /// Gets only container-owned instances that implement IDisposable; stack order means the
        /// most recently registered one is disposed first.
        /// </summary>
        readonly System.Collections.Generic.Stack<System.IDisposable> m_InstancesToDispose = new System.Collections.Generic.Stack<System.IDisposable>();
        /// <summary>
        /// Holds IStartable instances created by resolution but not yet started;
        /// EndRegistrationResolveTracking drains it.
        /// </summary>
        readonly System.Collections.Generic.List<RallaLia.PKM.Extensibility.InversionOfControl.IStartable> m_PendingStartables = new System.Collections.Generic.List<RallaLia.PKM.Extensibility.InversionOfControl.IStartable>();
        readonly ContainerConfiguration m_Configuration;
        /// <summary>
        /// Not readonly because RemoveNestedContainer assigns a rebuilt stack here instead of
        /// editing the current one.
        /// </summary>
        System.Collections.Generic.Stack<ContainerInstance> m_NestedContainers = new System.Collections.Generic.Stack<ContainerInstance>();
        /// <summary>
        /// Set only while this container's AutoResolveComponents loop runs; descendants read it
        /// through IsContainerAncestryAutoResolving.
        /// </summary>
        bool m_IsAutoResolvingComponents;
        /// <summary>
        /// Nesting depth of Begin/End tracking calls on this container; pending startables run only
        /// when it drops back to zero.
        /// </summary>
        int m_RegistrationResolveTrackingSemaphore;
        bool m_IsDisposed;
        /// <summary>
        /// Null for a root container; lookups that miss locally continue here.
        /// </summary>
        readonly ContainerInstance m_ParentContainer;
        public ContainerInstance(ContainerConfiguration configuration) : this(configuration, ((ContainerInstance)(null)))
        {
        }
        /// <summary>
        /// The container registers itself as IContainerInstance so components can depend on it, and
        /// Registrar ownership keeps it out of its own disposal stack. This registration also
        /// starts auto-resolution, which returns at once for a child created during an ancestor's
        /// loop; the ancestor visits the child later.
        /// </summary>
        ContainerInstance(ContainerConfiguration configuration, ContainerInstance parentContainer)
        {
            this.m_Configuration = configuration;
            this.m_ParentContainer = parentContainer;
            this.Register(typeof(RallaLia.PKM.Extensibility.InversionOfControl.IContainerInstance), this, RallaLia.PKM.Extensibility.InversionOfControl.ComponentOwnership.Registrar, true);
        }
        public RallaLia.PKM.Extensibility.InversionOfControl.IContainerInstance CreateNestedContainer()
        {
            // The child shares this configuration, so it can build the same components; it is
            // pushed only after its constructor has run its own auto-resolution.
            ContainerInstance result = new ContainerInstance(this.m_Configuration, this);
            this.m_NestedContainers.Push(result);
            return result;
        }
        public RallaLia.PKM.Extensibility.InversionOfControl.IContainerInstance FindDescendantOrSelfWhereIsResolvable<TContract>() where TContract : class
        {
            // The first pass accepts only a container that already holds an instance. Only if none
            // does, the second pass accepts a container whose chain could satisfy the
            // registration's dependencies.
            return (this.FindDescendantOrSelfWhereIsResolvable<TContract>(true) ?? this.FindDescendantOrSelfWhereIsResolvable<TContract>(false));
        }
        RallaLia.PKM.Extensibility.InversionOfControl.IContainerInstance FindDescendantOrSelfWhereIsResolvable<TContract>(bool findExistingInstancesOnly) where TContract : class
        {
            object instance;
            // The instance check is local only, so an instance held by an ancestor does not make
            // its descendants match.
            if (findExistingInstancesOnly)
            {
                if (this.TryResolveLocal(typeof(TContract), out instance))
                    return this;
            }
            else
            {
                System.Collections.Generic.IDictionary<System.Type, ComponentRegistration> registrationsByType = this.m_Configuration.RegistrationsByType;
                ComponentRegistration registrationForResolution;
                // IsResolvable finds dependencies through ancestors too, and the prerequisite list
                // it fills is thrown away here.
                if (registrationsByType.TryGetValue(typeof(TContract), out registrationForResolution) && this.IsResolvable(registrationForResolution, new System.Collections.Generic.List<ComponentRegistration>()))
                    return this;
            }
            RallaLia.PKM.Extensibility.InversionOfControl.IContainerInstance candidateContainer = ((RallaLia.PKM.Extensibility.InversionOfControl.IContainerInstance)(null));
            // A match on self returns before any child is searched. Otherwise every nested subtree
            // is searched and at most one may match. For example, if two sibling children each
            // hold the contract, the first pass throws and the second pass never runs.
            foreach (ContainerInstance nestedContainer in this.m_NestedContainers)
            {
                RallaLia.PKM.Extensibility.InversionOfControl.IContainerInstance nestedCandidate = nestedContainer.FindDescendantOrSelfWhereIsResolvable<TContract>(findExistingInstancesOnly);
                if (nestedCandidate != null)
                {
                    if (candidateContainer != null)
                        throw new System.InvalidOperationException("Contract found as resolvable in multiple containers");
                    candidateContainer = nestedCandidate;
                }
            }
            return candidateContainer;
        }
        /// <summary>
        /// Registers under the compile-time type TContract, not the runtime type. A null instance
        /// is rejected only after the already-resolved check.
        /// </summary>
        public void Register<TContract>(TContract componentInstance)
        {
            this.BeginRegistrationResolveTracking();
            try
            {
                this.RegisterRegistrarOwnedAndAutoResolve(componentInstance, typeof(TContract));
            }
            finally
            {
                this.EndRegistrationResolveTracking();
            }
        }
        
        public void RegisterForAllInterfaces(System.Object componentInstance)
        {
            // Null is rejected before any interface is registered.
            ContainerInstance.AssertArgumentNotNull(componentInstance, "componentInstance");
            this.BeginRegistrationResolveTracking();
            try
            {
                System.Type[] interfaces = componentInstance.GetType().GetInterfaces();
                // Each interface gets its own already-resolved check and its own auto-resolve
                // pass, so a throw on one leaves the interfaces before it registered.
                foreach (System.Type interfaceType in interfaces)
                    this.RegisterRegistrarOwnedAndAutoResolve(componentInstance, interfaceType);
            }
            finally
            {
                this.EndRegistrationResolveTracking();
            }
        }
        public TContract Resolve<TContract>()
        {
            object instance;
            // An instance held here or by any ancestor is returned as it is, and no new one is
            // created.
            if (this.TryResolve<TContract>(out instance))
            {
                return ((TContract)(instance));
            }
            System.Collections.Generic.IDictionary<System.Type, ComponentRegistration> registrationsByType = this.m_Configuration.RegistrationsByType;
            System.Type contractType = typeof(TContract);
            ComponentRegistration registrationForContract;
            // Reached only when nothing in the chain holds the contract.
            if (!registrationsByType.TryGetValue(contractType, out registrationForContract))
                throw new System.InvalidOperationException("No configured registration exists for " + contractType);
            this.BeginRegistrationResolveTracking();
            try
            {
                // The new instance is stored in this container, and dependents waiting on it are
                // auto-resolved; startables are started when the finally closes the outermost
                // scope.
                return ((TContract)(this.ResolveInstanceAndRegister(registrationForContract, true)));
            }
            finally
            {
                this.EndRegistrationResolveTracking();
            }
        }
        public void Dispose()
        {
            // Calls after the first do nothing.
            if (this.m_IsDisposed)
            {
                return;
            }
            this.m_IsDisposed = true;
            // Children are disposed before this container's own instances. Each child calls
            // RemoveNestedContainer, which replaces the field but leaves the stack being
            // enumerated here unchanged.
            foreach (ContainerInstance childContainer in this.m_NestedContainers)
            {
                childContainer.Dispose();
            }
            // Most recently pushed instances are disposed first, so components created later go
            // before those created earlier.
            foreach (System.IDisposable disposable in this.m_InstancesToDispose)
            {
                disposable.Dispose();
            }
            // Detaching from the parent means the parent's later searches, auto-resolution and
            // disposal skip this container.
            if (this.m_ParentContainer != null)
            {
                this.m_ParentContainer.RemoveNestedContainer(this);
            }
        }
        void RemoveNestedContainer(ContainerInstance nestedContainer)
        {
            // A new stack is assigned instead of removing from the current one, so a foreach
            // already running over the old stack, as in the parent's Dispose, keeps working.
            System.Collections.Generic.Stack<ContainerInstance> remainingNestedContainers = new System.Collections.Generic.Stack<ContainerInstance>();
            foreach (ContainerInstance container in this.m_NestedContainers)
            {
                if (container != nestedContainer)
                    remainingNestedContainers.Push(container);
            }
            this.m_NestedContainers = remainingNestedContainers;
        }
        System.Object ResolveInstanceAndRegister(ComponentRegistration registration, bool autoResolveAnyDependents)
        {
            // Queues the instance for Start if it is IStartable, then registers it under the
            // registration's contract type and ownership.
            object result = this.TrackResolvedRegistration(registration.Resolve(this));
            this.Register(registration.ContractType, result, registration.Ownership, autoResolveAnyDependents);
            return result;
        }
        void RegisterRegistrarOwnedAndAutoResolve(System.Object componentInstance, System.Type componentType)
        {
            object resolvedInstance;
            // Includes ancestors' instances, so a contract already available from a parent cannot
            // be registered in a child.
            if (this.TryResolve(componentType, out resolvedInstance))
                throw new System.InvalidOperationException("Cannot register an instance for an already-resolved contract.");
            this.Register(componentType, componentInstance, RallaLia.PKM.Extensibility.InversionOfControl.ComponentOwnership.Registrar, true);
        }
        void Register(System.Type componentType, System.Object componentInstance, RallaLia.PKM.Extensibility.InversionOfControl.ComponentOwnership ownership, bool autoResolveAnyDependents)
        {
            ContainerInstance.AssertArgumentNotNull(componentInstance, "componentInstance");
            this.m_InsertedInstancesByType.Add(componentType, componentInstance);
            // Registrar-owned instances are not disposed by the container.
            if (ownership == RallaLia.PKM.Extensibility.InversionOfControl.ComponentOwnership.Container && componentInstance is System.IDisposable)
                this.m_InstancesToDispose.Push(((System.IDisposable)(componentInstance)));
            if (autoResolveAnyDependents)
                this.AutoResolveComponents();
        }
        void AutoResolveComponents()
        {
            // If this container or an ancestor is already inside its loop, that loop sees new
            // instances on its next pass and visits nested containers later, so nothing is done
            // here.
            if (this.IsContainerAncestryAutoResolving)
                return;
            this.BeginRegistrationResolveTracking();
            try
            {
                this.m_IsAutoResolvingComponents = true;
                try
                {
                    // Passes repeat until one creates nothing, because an instance made late in a
                    // pass can satisfy a registration skipped earlier in it. Example: B depends on
                    // A, A is AlwaysAutoResolve, and B comes first; pass one skips B and creates
                    // A, and pass two creates B.
                    bool resolvedNewRegistration = true;
                    while (resolvedNewRegistration)
                    {
                        resolvedNewRegistration = false;
                        foreach (ComponentRegistration registration in this.m_Configuration.RegistrationsByType.Values)
                        {
                            // OnDemand registrations are built here only as prerequisites of
                            // others.
                            if (registration.Resolution != RallaLia.PKM.Extensibility.InversionOfControl.ComponentResolution.OnDemand)
                            {
                                object existingInstance;
                                // Skips contracts held here or by an ancestor, so a component a
                                // parent built is not built again in a child.
                                if (!this.TryResolve(registration.ContractType, out existingInstance))
                                {
                                    System.Collections.Generic.List<ComponentRegistration> prerequisiteOnDemandDependencyRegistrations = new System.Collections.Generic.List<ComponentRegistration>();
                                    if (this.IsResolvable(registration, prerequisiteOnDemandDependencyRegistrations))
                                    {
                                        // If any needed on-demand dependency disallows resolution
                                        // for auto-resolvable dependents, this registration waits
                                        // for an explicit request.
                                        if (prerequisiteOnDemandDependencyRegistrations.Exists(delegate(ComponentRegistration dependencyRegistration) {
                                            return (dependencyRegistration.IsAutoResolvableForAutoResolvableDependents == false);
                                        }))
                                            continue;
                                        // Prerequisites are registered with auto-resolve off
                                        // because this loop handles the follow-up; their
                                        // dependency-first order means each one's dependencies
                                        // already exist.
                                        foreach (ComponentRegistration prerequisiteOnDemandDependencyRegistration in prerequisiteOnDemandDependencyRegistrations)
                                            this.ResolveInstanceAndRegister(prerequisiteOnDemandDependencyRegistration, false);
                                        object instance = this.TrackResolvedRegistration(registration.Resolve(this));
                                        this.Register(registration.ContractType, instance, registration.Ownership, false);
                                        resolvedNewRegistration = true;
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    this.m_IsAutoResolvingComponents = false;
                }
            }
            finally
            {
                this.EndRegistrationResolveTracking();
            }
            // Runs after the flag is cleared, since the children's ancestry check would otherwise
            // return at once; children can use what was just built here through their parent
            // lookup.
            foreach (ContainerInstance childContainer in this.m_NestedContainers)
            {
                childContainer.AutoResolveComponents();
            }
        }


        /// <summary>
        /// Returns true when each dependency is already available through the chain or can be built
        /// on demand, and appends those on-demand registrations after their own dependencies.
        /// Example: A needs B, B needs C, neither is held, so the list becomes [C, B].
        /// </summary>
        bool IsResolvable(ComponentRegistration registration, System.Collections.Generic.List<ComponentRegistration> prerequisiteOnDemandDependencyRegistrations)
        {
            foreach (System.Type dependencyType in registration.DependencyTypes)
            {
                object dependencyInstance;
                if (!this.TryResolve(dependencyType, out dependencyInstance))
                {
                    ComponentRegistration dependencyRegistration;
                    if (!this.m_Configuration.RegistrationsByType.TryGetValue(dependencyType, out dependencyRegistration))
                        return false;
                    // A dependency that must come from auto-resolution is never built as a
                    // prerequisite; the dependent waits for a later pass.
                    if (dependencyRegistration.Resolution == RallaLia.PKM.Extensibility.InversionOfControl.ComponentResolution.AlwaysAutoResolve)
                        return false;
                    // On false the list may keep entries added for earlier dependencies; callers
                    // here use the list only after true.
                    if (!this.IsResolvable(dependencyRegistration, prerequisiteOnDemandDependencyRegistrations))
                        return false;
                    // Keeps a dependency shared by several others, for example C needed twice, to
                    // a single entry.
                    if (!prerequisiteOnDemandDependencyRegistrations.Contains(dependencyRegistration))
                        prerequisiteOnDemandDependencyRegistrations.Add(dependencyRegistration);
                }
            }
            return true;
        }
        bool TryResolve<TComponent>(out System.Object instance)
        {
            return this.TryResolve(typeof(TComponent), out instance);
        }
        bool TryResolve(System.Type contractType, out System.Object instance)
        {
            if (this.TryResolveLocal(contractType, out instance))
                return true;
            // Scope factories are looked up only locally, so a child never receives an ancestor's
            // factory.
            if (typeof(RallaLia.PKM.Extensibility.InversionOfControl.IContainerScopeFactory).IsAssignableFrom(contractType))
                return false;
            return ((this.m_ParentContainer != null) && this.m_ParentContainer.TryResolve(contractType, out instance));
        }
        bool TryResolveLocal(System.Type contractType, out System.Object instance)
        {
            return this.m_InsertedInstancesByType.TryGetValue(contractType, out instance);
        }
        /// <summary>
        /// True when this container or any ancestor is inside its auto-resolve loop.
        /// </summary>
        protected bool IsContainerAncestryAutoResolving
        {
            get
            {
                return (this.m_IsAutoResolvingComponents || ((this.m_ParentContainer != null) && this.m_ParentContainer.IsContainerAncestryAutoResolving));
            }
        }
        static void AssertArgumentNotNull(System.Object instance, string argumentName)
        {
            if (instance == null)
            {
                throw new System.ArgumentNullException(argumentName);
            }
        }
        System.Object TrackResolvedRegistration(System.Object resolvedInstance)
        {
            // Non-startable instances pass through unchanged; returning the instance lets callers
            // wrap a resolve call inline.
            RallaLia.PKM.Extensibility.InversionOfControl.IStartable startableObject = resolvedInstance as RallaLia.PKM.Extensibility.InversionOfControl.IStartable;
            if (startableObject != null)
                this.m_PendingStartables.Add(startableObject);
            return resolvedInstance;
        }
        void BeginRegistrationResolveTracking()
        {
            this.m_RegistrationResolveTrackingSemaphore++;
        }
        void EndRegistrationResolveTracking()
        {
            // Only the outermost End on this container starts anything; inner ends just decrement.
            if ((--this.m_RegistrationResolveTrackingSemaphore) != 0)
                return;
            while (this.m_PendingStartables.Count != 0)
            {
                // The list is copied and cleared before Start is called, so startables queued
                // during Start do not change the array being enumerated; the while loop repeats
                // until none remain.
                RallaLia.PKM.Extensibility.InversionOfControl.IStartable[] startables = this.m_PendingStartables.ToArray();
                this.m_PendingStartables.Clear();
                foreach (RallaLia.PKM.Extensibility.InversionOfControl.IStartable startable in startables)
                {
                    startable.Start();
                }
            }
        }
    }
}
