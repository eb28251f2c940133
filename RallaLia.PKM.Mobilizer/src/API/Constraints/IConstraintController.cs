using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Constraints
{
    /// <summary>
    /// The automation interface of ConstraintController: the members COM and plug-in clients reach through it.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IConstraintController
    {
        ArrayList Constraints { get; }
        int ConstraintCount { get; }
        ConstraintProperties GetConstraint(String name);
    }
}
