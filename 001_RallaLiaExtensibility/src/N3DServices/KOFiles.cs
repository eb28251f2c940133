namespace RallaLia.Extensibility.N3DServices
{
    /// <summary>
    /// Knowledge object file kinds. The numeric values follow declaration order from Configuration
    /// = 0, so inserting or reordering members shifts every later value.
    /// </summary>
    public enum KOFiles
    {
        Configuration = 0,
        ConfigurationsList,
        Animations,
        AnimationKeyFrames,
        BackgroundImage,
        Callouts,
        Camera,
        Guides,
        Hierarchy,
        Labels,
        Links,
        MobilizerTemplate,
        StartupState,
        Tasks,
        Model,
        Parts,
        Constraint,
        Snapshots,
        DKO,
        Security,
        About,
        ExcludedParts,
        /// <summary>
        /// None sits in the middle of the list rather than at zero, so it does not act as the
        /// default value.
        /// </summary>
        None,
        Flows,
        Extra
    }
}
