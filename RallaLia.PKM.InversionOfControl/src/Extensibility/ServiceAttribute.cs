using System;

namespace RallaLia.PKM.Extensibility.InversionOfControl
{
    /// <summary>
    /// Marks a class as a component that a container configuration module provides.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ServiceAttribute : Attribute
    {
    }
}
