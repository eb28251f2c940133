/*
 * Holds what the container knows about one registered component: the contract it serves, the
 * component type produced, a resolve function, ownership and resolution settings, and the
 * dependency types. The dependency types are read once, in the constructor, from the generic
 * arguments of the factory's Func type. Only Func delegates with zero to ten inputs are accepted,
 * and any other delegate type makes construction throw.
 */
using System;

namespace RallaLia.PKM.InversionOfControl
{
    using RallaLia.PKM.Extensibility.InversionOfControl;

    public class ComponentRegistration
    {
        public ComponentRegistration(Delegate originalFactory, Func<ContainerInstance, object> resolve,
                                     Type contractType, Type componentType,
                                     ComponentOwnership componentOwnership, ComponentResolution componentResolution,
                                     bool isAutoResolvableForAutoResolvableDependents)
        {
            // This is the type that declares the delegate's target method, not the contract type
            // or the component type.
            RegistrationModuleType = originalFactory.Method.DeclaringType;
            ContractType = contractType;
            // This throws when the factory is not a supported Func, so an unsupported delegate
            // never produces a registration.
            DependencyTypes = GetDependencyTypes(originalFactory);
            Resolve = resolve;
            ComponentType = componentType;
            Ownership = componentOwnership;
            Resolution = componentResolution;
            IsAutoResolvableForAutoResolvableDependents = isAutoResolvableForAutoResolvableDependents;
        }

        private static Type[] GetDependencyTypes(Delegate factory)
        {
            var factoryType = factory.GetType();

            AssertIsSupportedFactoryFuncType(factoryType);

            var funcTypeParameters = factoryType.GetGenericArguments();

            // The last generic argument is the return type, so Func<TComponent>, with one
            // argument, yields an empty array, and Func<A, B, C> yields [A, B].
            if (funcTypeParameters.Length < 2)
                return new Type[0];

            var dependencyTypes = new Type[funcTypeParameters.Length - 1];

            Array.Copy(funcTypeParameters, 0, dependencyTypes, 0, funcTypeParameters.Length - 1);

            return dependencyTypes;
        }

        private static void AssertIsSupportedFactoryFuncType(Type factoryType)
        {
            if (!IsSupportedFactoryFuncType(factoryType))
                throw new ArgumentOutOfRangeException("Expected a supported Func type", "factoryType");
        }

        private static bool IsSupportedFactoryFuncType(Type factoryType)
        {
            // For a non-generic delegate type this throws InvalidOperationException before the
            // Func comparison can run.
            var definition = factoryType.GetGenericTypeDefinition();

            // This accepts Func with zero to ten inputs, which matches the range of ProvidedBy
            // overloads in ContainerConfiguration.
            return
                definition == typeof (Func<>) ||
                definition == typeof (Func<,>) ||
                definition == typeof (Func<,,>) ||
                definition == typeof (Func<,,,>) ||
                definition == typeof (Func<,,,,>) ||
                definition == typeof (Func<,,,,,>) ||
                definition == typeof (Func<,,,,,,>) ||
                definition == typeof (Func<,,,,,,,>) ||
                definition == typeof (Func<,,,,,,,,>) ||
                definition == typeof (Func<,,,,,,,,,>) ||
                definition == typeof (Func<,,,,,,,,,,>);
        }

        public readonly Func<ContainerInstance, object> Resolve;
        public readonly Type RegistrationModuleType;
        public readonly Type ContractType;
        public readonly Type ComponentType;
        public readonly Type[] DependencyTypes;
        public readonly ComponentOwnership Ownership;
        public readonly ComponentResolution Resolution;
        public readonly bool IsAutoResolvableForAutoResolvableDependents;
    }
}
