/// <summary>
/// Specifies the step action that an editor page edits.
/// </summary>
internal enum StepActionEditorPageType
{
    /// <summary>
    /// The start action of the step.
    /// </summary>
    StartAction = 0,

    /// <summary>
    /// The action on success of the step.
    /// </summary>
    SuccessAction = 1,

    /// <summary>
    /// The actions on failure of the step.
    /// </summary>
    FailureActions = 2,
}
