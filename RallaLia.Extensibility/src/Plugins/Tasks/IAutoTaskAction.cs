/*
 * Holds the formats and callout flag for an automatic task action, which can clone itself.
 */
namespace RallaLia.Extensibility.Plugins.Tasks
{
    public interface IAutoTaskAction
    {
        string MessageFormat { get; set; }
        string PromptFormat { get; set; }
        bool IsCalloutFloating { get;set; }

        IAutoTaskAction Clone();
    }
}
