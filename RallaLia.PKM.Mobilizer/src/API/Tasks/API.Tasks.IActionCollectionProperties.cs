/*
 * Exposes the items as an untyped ArrayList, so callers cast each element.
 */
using System.Collections;

namespace RallaLia.PKM.Mobilizer.API.Tasks
{
    public interface IActionCollectionProperties
    {
        ArrayList Items { get; }
    }
}
