namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
  /// <summary>
  /// Action that shows feedback for answers in inline questions
  /// </summary>
  public class InlineFeedbackAction : TaskActionBase
  {
    /// <summary>
    /// The type of this instance
    /// </summary>
    public const string InlineFeedbackActionType = "Inline Feedback";

    private static readonly string ActionName = "Inline question feedback";

    /// <summary>
    /// Defaults to false until set by the loader or a caller.
    /// </summary>
    private bool m_AllAnswers;

    /// <summary>
    /// Initializes a new instance of the <see cref="InlineFeedbackAction"/> class.
    /// </summary>
    /// <param name="step">The step.</param>
    public InlineFeedbackAction(RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep step)
      : base(step)
    {
      m_ActionName = ActionName;
      m_ActionType = InlineFeedbackActionType;
    }

    /// <summary>
    /// <c>true</c> if shows feedbacks for all inline answers
    /// <c>false</c> if not
    /// </summary>
    public bool AllAnswers
    {
      get { return m_AllAnswers; }
      set { m_AllAnswers = value; }
    }

    #region ITaskAction Members

    /// <summary>
    /// Creates a copy of the <see cref="RallaLia.Extensibility.Plugins.Tasks.ITaskAction"/> instance.
    /// </summary>
    /// <returns>
    /// Copy of the taskaction
    /// </returns>
    public override RallaLia.Extensibility.Plugins.Tasks.ITaskAction Clone()
    {
      // The clone shares the step reference and copies the AllAnswers flag.
      return new InlineFeedbackAction(m_Step) {AllAnswers = m_AllAnswers};
    }

    #endregion
  }
}
