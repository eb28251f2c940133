using System;

namespace RallaLia.PKM.InversionOfControl
{
    /// <summary>
    /// Declares Accept, which takes a caller's action over values of T.
    /// </summary>
    public interface IVisitable<T>
    {
        void Accept(Action<T> visitor);
    }
}
