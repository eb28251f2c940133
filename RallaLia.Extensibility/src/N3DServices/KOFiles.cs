/*
 * Names the kinds of files a knowledge object holds, so callers can pick a file by kind rather
 * than by path. The first block gives each kind its own value, counting up by one from
 * Configuration at zero. The second block adds other names that reuse those values, so two names
 * can mean one file kind.
 */
namespace RallaLia.Extensibility.N3DServices
{
    public enum KOFiles
    {
        /// <summary>
        /// Because it is zero, Configuration is also the value of default(KOFiles) and of any unset
        /// field, not None.
        /// </summary>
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
        /// None counts up like the kinds before it and so has the value 22.
        /// </summary>
        None,
        Flows,
        Extra,
        /// <summary>Any other file saved by path (stored as plain XML).</summary>
        Extended,
        /// <summary>The viewer's settings.</summary>
        Settings,

        // Names used by other parts for the kinds above.
        Animation = Animations,
        /// <summary>
        /// Aliases do not advance the count. Since each equals an existing member, a switch cannot
        /// list both an alias and its member, and Enum.ToString may return either name.
        /// </summary>
        AnimationsXml = Animations,
        METADATA_XML = Animations,
        koFileAnimation = Animations,
        Keyframes = AnimationKeyFrames,
        CalloutLibrary = Callouts,
        koFileCallout = Callouts,
        Cameras = Camera,
        koFileCamera = Camera,
        GuideLines = Guides,
        Label = Labels,
        koFileLabel = Labels,
        koFileLink = Links,
        Hierarchies = Hierarchy,
        HierarchyFile = Hierarchy,
        Metadata = Hierarchy,
        koFileHierarchy = Hierarchy,
        MobilizerTemplateFilePath = MobilizerTemplate,
        koFileMobilizerDialog = MobilizerTemplate,
        Startup = StartupState,
        StartUp = StartupState,
        AppState = StartupState,
        koFileStartup = StartupState,
        Task = Tasks,
        koFileTask = Tasks,
        Geometry = Model,
        VoxelGeometry = Model,
        TransformMatrix = Model,
        koFileShapeGeomShape = Model,
        PartsList = Parts,
        PartsFile = Parts,
        PartData = Parts,
        PartsListMetadata = Parts,
        Constraints = Constraint,
        koFileMobilizerSnapshot = Snapshots,
        Original = DKO,
        SecurityInfo = Security,
        SecurityInformationFile = Security,
        Information = Security,
        /// <summary>
        /// ContentHashCode is declared below and equals Extra, so HashCodeFile is also 24.
        /// </summary>
        HashCodeFile = ContentHashCode,
        About3ko = About,
        About3kon = About,
        Embedded_Components = ExcludedParts,
        ConfigurationList = ConfigurationsList,
        configurationsList = ConfigurationsList,
        Configurations = ConfigurationsList,
        /// <summary>The copy of the configurations list saved after it (the same file).</summary>
        configurationList_bak = ConfigurationsList,
        flow = Flows,
        Flow = Flows,
        Ft = Flows,
        ExtraData = Extra,
        /// <summary>The hash of the content, kept with the security information (extra.data).</summary>
        ContentHashCode = Extra
    }
}
