/*
 * Defines two scale kinds, Custom and Reference.
 */
namespace RallaLia.PKM.Extension.ModelEdit.PartsManagement
{
    public enum ScaleType
    {
        Custom,
        Reference
    }
}
