namespace RallaLia.PKM.Flows.Core.Selections {
    using System;

    /// <summary>
    /// Flag values: DiscontinuousExtension is Discontinuous and Extension combined, while Normal
    /// means neither flag is set.
    /// </summary>
    [Flags]
    public enum SelectionModificationKind {
        Normal = 0x0,
        Discontinuous = 0x1,
        Extension = 0x2,
        DiscontinuousExtension = 0x3,
        // The names the vertex tool gives the same kinds (no key, Ctrl, Shift).
        None = Normal,
        Invert = Discontinuous,
        Retain = Extension
    }
}
