using System;

namespace RallaLia.PKM.Extensibility.InversionOfControl
{
    /// <summary>
    /// Completes a registration with the factory that builds the component; the factory's
    /// parameters are the dependencies the container resolves for it.
    /// </summary>
    public interface IContainerConfigurationBuilder<TContract>
    {
        /// <summary>
        /// The constraint makes the compiler reject a factory whose result does not implement
        /// TContract.
        /// </summary>
        void ProvidedBy<TComponent>(Func<TComponent> factory) where TComponent : TContract;

        /// <summary>
        /// Each further overload takes one more parameter; the container resolves each parameter
        /// type as a dependency and passes it in.
        /// </summary>
        void ProvidedBy<T1, TComponent>(Func<T1, TComponent> factory) where TComponent : TContract;

        void ProvidedBy<T1, T2, TComponent>(Func<T1, T2, TComponent> factory) where TComponent : TContract;

        void ProvidedBy<T1, T2, T3, TComponent>(Func<T1, T2, T3, TComponent> factory) where TComponent : TContract;

        void ProvidedBy<T1, T2, T3, T4, TComponent>(Func<T1, T2, T3, T4, TComponent> factory) where TComponent : TContract;

        void ProvidedBy<T1, T2, T3, T4, T5, TComponent>(Func<T1, T2, T3, T4, T5, TComponent> factory)
            where TComponent : TContract;

        void ProvidedBy<T1, T2, T3, T4, T5, T6, TComponent>(Func<T1, T2, T3, T4, T5, T6, TComponent> factory)
            where TComponent : TContract;

        void ProvidedBy<T1, T2, T3, T4, T5, T6, T7, TComponent>(Func<T1, T2, T3, T4, T5, T6, T7, TComponent> factory)
            where TComponent : TContract;

        void ProvidedBy<T1, T2, T3, T4, T5, T6, T7, T8, TComponent>(
            Func<T1, T2, T3, T4, T5, T6, T7, T8, TComponent> factory) where TComponent : TContract;

        void ProvidedBy<T1, T2, T3, T4, T5, T6, T7, T8, T9, TComponent>(
            Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, TComponent> factory) where TComponent : TContract;

        /// <summary>
        /// Ten is the most dependencies a factory can take here.
        /// </summary>
        void ProvidedBy<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TComponent>(
            Func<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TComponent> factory) where TComponent : TContract;
    }
}
