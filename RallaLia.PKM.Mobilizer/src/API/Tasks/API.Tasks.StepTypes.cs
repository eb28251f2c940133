/*
 * Invalid is -1, so Detach becomes 0 and Attach becomes 1.
 */
namespace RallaLia.PKM.Mobilizer.API.Tasks
{
    public enum StepTypes
    {
        Invalid = -1,
        Detach,
        Attach,
    }
}
