namespace RallaLia.PKM.Extensibility.InversionOfControl
{
    /// <summary>
    /// Marks scope factories. A container never hands out a scope factory held by its parent,
    /// so every generic factory below derives from this one.
    /// </summary>
    public interface IContainerScopeFactory
    {
    }

    /// <summary>
    /// Opens a nested container with the given component registered in it; disposing the
    /// returned container closes the scope.
    /// </summary>
    public interface IContainerScopeFactory<TContract> : IContainerScopeFactory
    {
        IContainerInstance CreateScope(TContract component);
    }

    public interface IContainerScopeFactory<TContract1, TContract2> : IContainerScopeFactory
    {
        IContainerInstance CreateScope(TContract1 component1, TContract2 component2);
    }

    public interface IContainerScopeFactory<TContract1, TContract2, TContract3> : IContainerScopeFactory
    {
        IContainerInstance CreateScope(TContract1 component1, TContract2 component2, TContract3 component3);
    }
}
