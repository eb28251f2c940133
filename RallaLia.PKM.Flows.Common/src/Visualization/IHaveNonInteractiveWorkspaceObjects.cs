using RallaLia.Extensibility.N3DServices;
using System.Collections.Generic;

namespace RallaLia.PKM.Flows.Common.Visualization
{
    /// <summary>
    /// Identifies an object with a set of non-interactive workspace objects that it controls.
    /// </summary>
    public interface IHaveNonInteractiveWorkspaceObjects
    {
        /// <summary>
        /// Gets the non-interactive workspace objects that are controlled by this object.
        /// </summary>
        /// <returns>The non-interactive workspace objects that are controlled by this object.</returns>
        IEnumerable<IWorkspaceObject> GetNonInteractiveWorkspaceObjects();
    }
}
