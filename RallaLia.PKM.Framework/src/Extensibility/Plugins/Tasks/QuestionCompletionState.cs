namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>
  /// Describes the state of a question with regard to whether the user
  /// has attempted a response or completed (attempted and verified that
  /// CompletionState answer is correct).
  /// </summary>
  public enum QuestionCompletionState
  {
    /// <summary>
    /// Completed implies Attempted; callers move forward through these values.
    /// </summary>
    Unattempted,
    Attempted,
    Completed
  }
}
