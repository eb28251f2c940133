/*
 * Collects component registrations, keyed by contract type, through two steps: Register picks the
 * resolution, ownership and auto-resolvability settings and returns a builder that holds them, and
 * one of the builder's ProvidedBy overloads then creates and stores the ComponentRegistration.
 * Nothing is stored until ProvidedBy runs, so calling Register alone leaves the configuration
 * unchanged. Each stored resolve function looks up the factory's dependencies only when it is
 * invoked, asking the supplied ContainerInstance for each one in parameter order. Accept passes
 * every stored registration to a visitor, so other code can walk the configuration.
 */
using System;
using System.Collections.Generic;

namespace RallaLia.PKM.InversionOfControl
{
    using RallaLia.PKM.Extensibility.InversionOfControl;

    /// <summary>
    /// Each contract type can be registered only once, because a second registration of the same
    /// contract makes Dictionary.Add throw ArgumentException instead of replacing the first.
    /// </summary>
    public class ContainerConfiguration : IContainerConfiguration, IVisitable<ComponentRegistration>
    {
        /// <summary>
        /// The key is typeof(TContract), not the component type. The field is internal, so code in
        /// this assembly can read it directly as well as through Accept.
        /// </summary>
        internal readonly IDictionary<Type, ComponentRegistration> RegistrationsByType = new Dictionary<Type, ComponentRegistration>();

        /// <summary>
        /// This uses the default resolution and then relies on the next overload for WithInstance
        /// ownership and auto-resolvability set to true.
        /// </summary>
        public IContainerConfigurationBuilder<TContract> Register<TContract>()
        {
            return Register<TContract>(ComponentResolution.OnlyWhenRequestedDirectlyOrByAutoResolvableDependent);
        }

        /// <summary>
        /// Only the resolution is chosen by the caller here, and the registration is made
        /// auto-resolvable for auto-resolvable dependents.
        /// </summary>
        public IContainerConfigurationBuilder<TContract> Register<TContract>(ComponentResolution componentResolution)
        {
            return Register<TContract>(componentResolution, ComponentOwnership.WithInstance, true);
        }

        /// <summary>
        /// The two shorter overloads end up here. The settings are not validated and are copied
        /// unchanged into any registration the returned builder creates.
        /// </summary>
        public IContainerConfigurationBuilder<TContract> Register<TContract>(ComponentResolution componentResolution,
                                                                             ComponentOwnership componentOwnership,
                                                                             bool isAutoResolvableForAutoResolvableDependents)
        {
            // Each call makes a new builder that holds a reference back to this configuration, so
            // its ProvidedBy writes into this instance's dictionary.
            return new ContainerConfigurationBuilder<TContract>(this,
                                                                componentOwnership, componentResolution,
                                                                isAutoResolvableForAutoResolvableDependents);
        }

        /// <summary>
        /// The visitor is called once for each stored registration, in Dictionary enumeration
        /// order, which is not guaranteed. If a registration is added during the loop, for example
        /// by a visitor calling ProvidedBy, the enumerator throws InvalidOperationException.
        /// </summary>
        public void Accept(System.Action<ComponentRegistration> visitor)
        {
            foreach (var registration in RegistrationsByType.Values)
                visitor(registration);
        }

        /// <summary>
        /// Callers see this type only through IContainerConfigurationBuilder, and it carries the
        /// settings from Register until a factory is supplied. The overloads differ only in how
        /// many dependencies the factory takes, from none up to ten.
        /// </summary>
        private class ContainerConfigurationBuilder<TContract> : IContainerConfigurationBuilder<TContract>
        {
            /// <summary>
            /// Every ProvidedBy writes into this configuration's dictionary, and the builder keeps
            /// no registrations of its own.
            /// </summary>
            private readonly ContainerConfiguration m_ContainerConfiguration;
            /// <summary>
            /// These three settings are fixed at construction and passed unchanged to any
            /// ComponentRegistration this builder creates.
            /// </summary>
            private readonly ComponentOwnership m_ComponentOwnership;
            private readonly ComponentResolution m_ComponentResolution;
            private readonly bool m_IsAutoResolvableForAutoResolvableDependents;

            /// <summary>
            /// The constructor only stores its arguments. Ownership comes before resolution here,
            /// and the call in Register uses the same order.
            /// </summary>
            public ContainerConfigurationBuilder(ContainerConfiguration containerConfiguration,
                                                 ComponentOwnership componentOwnership,
                                                 ComponentResolution componentResolution,
                                                 bool isAutoResolvableForAutoResolvableDependents)
            {
                m_ContainerConfiguration = containerConfiguration;
                m_ComponentOwnership = componentOwnership;
                m_ComponentResolution = componentResolution;
                m_IsAutoResolvableForAutoResolvableDependents = isAutoResolvableForAutoResolvableDependents;
            }

            /// <summary>
            /// With no dependencies, the resolve lambda ignores the container and calls factory
            /// once each time it runs. DependencyTypes ends up empty because Func&lt;TComponent&gt;
            /// has a single generic argument.
            /// </summary>
            public void ProvidedBy<TComponent>(Func<TComponent> factory) where TComponent : TContract
            {
                // Dictionary.Add throws ArgumentException if TContract is already present, whether
                // it came from another builder or from an earlier ProvidedBy on this one.
                m_ContainerConfiguration.RegistrationsByType.Add(typeof(TContract),
                                                                 new ComponentRegistration(factory,
                                                                     containerInstance => factory(), typeof(TContract), typeof(TComponent),
                                                                     m_ComponentOwnership, m_ComponentResolution, m_IsAutoResolvableForAutoResolvableDependents));
            }

            /// <summary>
            /// The original factory is passed next to the wrapper so that ComponentRegistration can
            /// read TDependency1 from its Func signature. The wrapper is a
            /// Func&lt;ContainerInstance, object&gt; and exposes only the container parameter.
            /// </summary>
            public void ProvidedBy<TDependency1, TComponent>(Func<TDependency1, TComponent> factory) where TComponent : TContract
            {
                // Nothing is resolved during registration, because
                // containerInstance.Resolve<TDependency1>() runs only when the stored resolve
                // function is invoked.
                m_ContainerConfiguration.RegistrationsByType.Add(typeof(TContract),
                                                                 new ComponentRegistration(factory,
                                                                     containerInstance =>
                                                                     factory(containerInstance.Resolve<TDependency1>()), typeof(TContract), typeof(TComponent),
                                                                     m_ComponentOwnership, m_ComponentResolution, m_IsAutoResolvableForAutoResolvableDependents));
            }

            /// <summary>
            /// As an example, Register&lt;IService&gt;().ProvidedBy&lt;ILog, IClock,
            /// Service&gt;((log, clock) =&gt; new Service(log, clock)) stores ContractType
            /// IService, ComponentType Service and DependencyTypes [ILog, IClock].
            /// </summary>
            public void ProvidedBy<TDependency1, TDependency2, TComponent>(Func<TDependency1, TDependency2, TComponent> factory) where TComponent : TContract
            {
                // C# evaluates arguments left to right, so TDependency1 is resolved before
                // TDependency2. If one Resolve call throws, the later ones do not run and the
                // factory is not called.
                m_ContainerConfiguration.RegistrationsByType.Add(typeof(TContract),
                                                                 new ComponentRegistration(factory,
                                                                     containerInstance =>
                                                                     factory(containerInstance.Resolve<TDependency1>(),
                                                                             containerInstance.Resolve<TDependency2>()), typeof(TContract), typeof(TComponent),
                                                                     m_ComponentOwnership, m_ComponentResolution, m_IsAutoResolvableForAutoResolvableDependents));
            }

            /// <summary>
            /// ComponentType is the static return type TComponent, not the runtime type of the
            /// object the factory returns, which may be a subclass.
            /// </summary>
            public void ProvidedBy<TDependency1, TDependency2, TDependency3, TComponent>(
                Func<TDependency1, TDependency2, TDependency3, TComponent> factory) where TComponent : TContract
            {
                // The factory's result is returned as object, so a value-type TComponent is boxed
                // here.
                m_ContainerConfiguration.RegistrationsByType.Add(typeof(TContract),
                                                                 new ComponentRegistration(factory,
                                                                     containerInstance =>
                                                                     factory(containerInstance.Resolve<TDependency1>(),
                                                                             containerInstance.Resolve<TDependency2>(),
                                                                             containerInstance.Resolve<TDependency3>()), typeof(TContract), typeof(TComponent),
                                                                     m_ComponentOwnership, m_ComponentResolution, m_IsAutoResolvableForAutoResolvableDependents));
            }

            /// <summary>
            /// The constraint where TComponent : TContract is what ensures at compile time that the
            /// produced object fits the contract, since no check is made at run time.
            /// </summary>
            public void ProvidedBy<TDependency1, TDependency2, TDependency3, TDependency4, TComponent>(
                Func<TDependency1, TDependency2, TDependency3, TDependency4, TComponent> factory) where TComponent : TContract
            {
                // Repeated dependency types are allowed, because each Resolve<T> call is made
                // separately, so a factory that takes the same type twice asks the container
                // twice.
                m_ContainerConfiguration.RegistrationsByType.Add(typeof(TContract),
                                                                 new ComponentRegistration(factory,
                                                                     containerInstance =>
                                                                     factory(containerInstance.Resolve<TDependency1>(),
                                                                             containerInstance.Resolve<TDependency2>(),
                                                                             containerInstance.Resolve<TDependency3>(),
                                                                             containerInstance.Resolve<TDependency4>()), typeof(TContract), typeof(TComponent),
                                                                     m_ComponentOwnership, m_ComponentResolution, m_IsAutoResolvableForAutoResolvableDependents));
            }

            /// <summary>
            /// DependencyTypes gets five entries, in the same order as the factory's parameters,
            /// which is also the order in which the wrapper resolves them.
            /// </summary>
            public void ProvidedBy<TDependency1, TDependency2, TDependency3, TDependency4, TDependency5, TComponent>(
                Func<TDependency1, TDependency2, TDependency3, TDependency4, TDependency5, TComponent> factory) where TComponent : TContract
            {
                // The lambda closes over factory, so the stored registration keeps the caller's
                // delegate and anything it captures reachable for as long as the configuration
                // holds it.
                m_ContainerConfiguration.RegistrationsByType.Add(typeof(TContract),
                                                                 new ComponentRegistration(factory,
                                                                     containerInstance =>
                                                                     factory(containerInstance.Resolve<TDependency1>(),
                                                                             containerInstance.Resolve<TDependency2>(),
                                                                             containerInstance.Resolve<TDependency3>(),
                                                                             containerInstance.Resolve<TDependency4>(),
                                                                             containerInstance.Resolve<TDependency5>()), typeof(TContract), typeof(TComponent),
                                                                     m_ComponentOwnership, m_ComponentResolution, m_IsAutoResolvableForAutoResolvableDependents));
            }

            /// <summary>
            /// This overload is the same as the others apart from the number of dependencies, so
            /// any change in behaviour has to be repeated in every overload.
            /// </summary>
            public void ProvidedBy<TDependency1, TDependency2, TDependency3, TDependency4, TDependency5, TDependency6, TComponent>(
                Func<TDependency1, TDependency2, TDependency3, TDependency4, TDependency5, TDependency6, TComponent> factory) where TComponent : TContract
            {
                // The three captured settings are passed through as they are, and
                // ComponentRegistration only assigns them to fields.
                m_ContainerConfiguration.RegistrationsByType.Add(typeof(TContract),
                                                                 new ComponentRegistration(factory,
                                                                     containerInstance =>
                                                                     factory(containerInstance.Resolve<TDependency1>(),
                                                                             containerInstance.Resolve<TDependency2>(),
                                                                             containerInstance.Resolve<TDependency3>(),
                                                                             containerInstance.Resolve<TDependency4>(),
                                                                             containerInstance.Resolve<TDependency5>(),
                                                                             containerInstance.Resolve<TDependency6>()), typeof(TContract), typeof(TComponent),
                                                                     m_ComponentOwnership, m_ComponentResolution, m_IsAutoResolvableForAutoResolvableDependents));
            }

            /// <summary>
            /// Seven dependencies use Func&lt;,,,,,,,&gt;, which has eight type arguments and is in
            /// the supported list, so the registration constructor accepts it.
            /// </summary>
            public void ProvidedBy<TDependency1, TDependency2, TDependency3, TDependency4, TDependency5, TDependency6, TDependency7, TComponent>(
                Func<TDependency1, TDependency2, TDependency3, TDependency4, TDependency5, TDependency6, TDependency7, TComponent> factory)
                where TComponent : TContract
            {
                // If the factory itself throws, the exception leaves the stored resolve function
                // unchanged, because this wrapper has no handling.
                m_ContainerConfiguration.RegistrationsByType.Add(typeof(TContract),
                                                                 new ComponentRegistration(factory,
                                                                     containerInstance =>
                                                                     factory(containerInstance.Resolve<TDependency1>(),
                                                                             containerInstance.Resolve<TDependency2>(),
                                                                             containerInstance.Resolve<TDependency3>(),
                                                                             containerInstance.Resolve<TDependency4>(),
                                                                             containerInstance.Resolve<TDependency5>(),
                                                                             containerInstance.Resolve<TDependency6>(),
                                                                             containerInstance.Resolve<TDependency7>()), typeof(TContract), typeof(TComponent),
                                                                     m_ComponentOwnership, m_ComponentResolution, m_IsAutoResolvableForAutoResolvableDependents));
            }

            /// <summary>
            /// Eight dependencies map to a Func with nine generic arguments, and GetDependencyTypes
            /// drops only the last one, which leaves eight.
            /// </summary>
            public void ProvidedBy<TDependency1, TDependency2, TDependency3, TDependency4, TDependency5, TDependency6,
                TDependency7, TDependency8, TComponent>(
                Func<TDependency1, TDependency2, TDependency3, TDependency4, TDependency5, TDependency6, TDependency7,
                    TDependency8, TComponent> factory)
                where TComponent : TContract
            {
                // Dependencies come from whichever ContainerInstance is passed in at call time, so
                // the same registration can be resolved against different container instances.
                m_ContainerConfiguration.RegistrationsByType.Add(typeof(TContract),
                                                                 new ComponentRegistration(factory,
                                                                     containerInstance =>
                                                                     factory(containerInstance.Resolve<TDependency1>(),
                                                                             containerInstance.Resolve<TDependency2>(),
                                                                             containerInstance.Resolve<TDependency3>(),
                                                                             containerInstance.Resolve<TDependency4>(),
                                                                             containerInstance.Resolve<TDependency5>(),
                                                                             containerInstance.Resolve<TDependency6>(),
                                                                             containerInstance.Resolve<TDependency7>(),
                                                                             containerInstance.Resolve<TDependency8>()), typeof(TContract), typeof(TComponent),
                                                                     m_ComponentOwnership, m_ComponentResolution, m_IsAutoResolvableForAutoResolvableDependents));
            }

            /// <summary>
            /// Nine dependencies use Func&lt;,,,,,,,,,&gt;.
            /// </summary>
            public void ProvidedBy<TDependency1, TDependency2, TDependency3, TDependency4, TDependency5, TDependency6,
                TDependency7, TDependency8, TDependency9, TComponent>(
                Func<TDependency1, TDependency2, TDependency3, TDependency4, TDependency5, TDependency6, TDependency7,
                    TDependency8, TDependency9, TComponent> factory)
                where TComponent : TContract
            {
                m_ContainerConfiguration.RegistrationsByType.Add(typeof(TContract),
                                                                 new ComponentRegistration(factory,
                                                                     containerInstance =>
                                                                     factory(containerInstance.Resolve<TDependency1>(),
                                                                             containerInstance.Resolve<TDependency2>(),
                                                                             containerInstance.Resolve<TDependency3>(),
                                                                             containerInstance.Resolve<TDependency4>(),
                                                                             containerInstance.Resolve<TDependency5>(),
                                                                             containerInstance.Resolve<TDependency6>(),
                                                                             containerInstance.Resolve<TDependency7>(),
                                                                             containerInstance.Resolve<TDependency8>(),
                                                                             containerInstance.Resolve<TDependency9>()), typeof(TContract), typeof(TComponent),
                                                                     m_ComponentOwnership, m_ComponentResolution, m_IsAutoResolvableForAutoResolvableDependents));
            }

            /// <summary>
            /// This is the largest overload: ten dependencies use Func&lt;,,,,,,,,,,&gt;, the last
            /// definition IsSupportedFactoryFuncType accepts, so no overload exists for more
            /// parameters.
            /// </summary>
            public void ProvidedBy<TDependency1, TDependency2, TDependency3, TDependency4, TDependency5, TDependency6,
                TDependency7, TDependency8, TDependency9, TDependency10, TComponent>(
                Func<TDependency1, TDependency2, TDependency3, TDependency4, TDependency5, TDependency6, TDependency7,
                    TDependency8, TDependency9, TDependency10, TComponent> factory)
                where TComponent : TContract
            {
                // As in the smaller overloads, ten separate Resolve calls are made in parameter
                // order each time the stored function runs, and this wrapper caches nothing.
                m_ContainerConfiguration.RegistrationsByType.Add(typeof(TContract),
                    new ComponentRegistration(factory,
                        containerInstance =>
                            factory(containerInstance.Resolve<TDependency1>(),
                                containerInstance.Resolve<TDependency2>(),
                                containerInstance.Resolve<TDependency3>(),
                                containerInstance.Resolve<TDependency4>(),
                                containerInstance.Resolve<TDependency5>(),
                                containerInstance.Resolve<TDependency6>(),
                                containerInstance.Resolve<TDependency7>(),
                                containerInstance.Resolve<TDependency8>(),
                                containerInstance.Resolve<TDependency9>(),
                                containerInstance.Resolve<TDependency10>()), typeof(TContract), typeof(TComponent),
                        m_ComponentOwnership, m_ComponentResolution, m_IsAutoResolvableForAutoResolvableDependents));
            }
        }
    }
}
