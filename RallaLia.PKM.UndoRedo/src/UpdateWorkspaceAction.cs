/*
 * Records a change of the shown animation key frame as an undoable command. OnBefore checks that
 * the single action parameter is an IKeyFrame, builds one key frame from the current context and
 * clones the passed one. It wraps both in an UndoableCommand whose Undo and Redo each invoke one
 * of them.
 */
using System;

using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.UndoRedo
{
    /// <summary>
    /// Declared without an access modifier, so it is internal; the controller still finds it
    /// because it resolves action names within this assembly and namespace.
    /// </summary>
    class UpdateWorkspaceAction : BaseAction
	{
        public override IUndoRedoOperation OnBefore(object    sender,
                                                    EventArgs arguments)
        {
            // Using as rather than a cast turns a wrong argument type into the precondition
            // failure below.
            UndoableActionArgs undoActionArg = arguments as UndoableActionArgs;
            Precondition.Check(undoActionArg != null,
                               "UpdateWorkspaceAction.OnBefore: arguments is not UndoableActionArgs");

            // A null Param throws on Length before the check itself is evaluated.
            Precondition.Check(((object[]) undoActionArg.Param).Length == 1,
                               "UpdateWorkspaceAction.OnBefore: Mismatch parameter count");
            Precondition.Check(((object[]) undoActionArg.Param).GetValue(0) is IKeyFrame,
                               "UpdateWorkspaceAction.OnBefore: Wrong parameter type");

            m_KnowledgeObjectContext = undoActionArg.CurrentKnowledgeObjectContext;
            // Built from the context and its event hub key, and passed to the command as its first
            // key frame.
            IKeyFrame newKeyFrame = new KeyFrame(m_KnowledgeObjectContext, m_KnowledgeObjectContext.EventHubKey);
            IKeyFrame oldKeyFrame = (((object[]) undoActionArg.Param).GetValue(0) as IKeyFrame).Clone();
                       

            // Arguments are positional: newKeyFrame fills the originalKeyFrame parameter and
            // oldKeyFrame fills newKeyFrame, so Undo invokes the frame built from the context and
            // Redo invokes the clone of the passed frame.
            IUndoRedoOperation undoableCommand = new UndoableCommand(m_KnowledgeObjectContext, newKeyFrame,oldKeyFrame);

            // Valid always returns true, so the command is returned whenever the preconditions and
            // constructor succeed.
            if (undoableCommand.Valid)
            {
                return undoableCommand;
            }

            return null;
        }

        public class UndoableCommand : BaseUndoableInteraction
        {
            private static readonly string ActionDescription = "Show Animation Key Frame";

            /// <summary>
            /// The new Key Frame to apply
            /// </summary>
            private IKeyFrame m_NewKeyFrame;

            /// <summary>
            /// The original key frame to restore 
            /// </summary>
            private IKeyFrame m_OriginalKeyFrame;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="currentContext">Current context</param>
            /// <param name="originalKeyFrame">Original frame before change</param>
            /// <param name="newKeyFrame">New frame to apply</param>
            public UndoableCommand(IKnowledgeObjectContext currentContext, IKeyFrame originalKeyFrame, IKeyFrame newKeyFrame)
                : base(currentContext)
            {
                Precondition.ArgumentNotNull(newKeyFrame, "newKeyFrame");
                Precondition.ArgumentNotNull(originalKeyFrame, "originalKeyFrame");
                m_NewKeyFrame = newKeyFrame;
                m_OriginalKeyFrame = originalKeyFrame;
            }

            /// <summary>
            /// Undo the last action
            /// </summary>
            public override void Undo()
            {
                // Invokes the frame given first to the constructor, which OnBefore builds from the
                // context.
                m_OriginalKeyFrame.Invoke();
            }

            /// <summary>
            /// Redo the last action
            /// </summary>
            public override void Redo()
            {
                // Invokes the frame given last, the clone OnBefore takes of the action parameter.
                m_NewKeyFrame.Invoke();
            }

            public override string Description
            {
                get
                {
                    return ActionDescription;
                }
            }

            public override bool Valid
            {
                get
                {
                    return true;
                }
            }
        }

	}
}
