/*
 * Records a camera transform before and after a camera move or rotate, and builds an undoable
 * command that sets the context's first camera to either one. OnBefore copies the old matrix from
 * Param[0] into a field. OnAfter takes the new matrix from Param[0] and the context state from
 * Param[1]. Both calls therefore expect Param to be an object array in that layout, and OnBefore
 * must run first for the old matrix to be set.
 */
using System;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.UndoRedo;

namespace RallaLia.PKM.UndoRedo
{
    public class ManipulateCameraAction : BaseAction
    {
        #region Members

        /// <summary>
        /// This field is set by OnBefore and read by OnAfter; it is null until OnBefore has run.
        /// </summary>
        private IMatrix4x4 m_OldTransform;

        #endregion

        #region Override methods

        /// <summary>
        /// Перегрузка метода обработки действий
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override IUndoRedoOperation OnBefore(object sender, EventArgs e)
        {
            Precondition.Check(e is UndoableActionArgs, "Invalid event arguments. Event arguments must be convertible to RallaLia.PKM.Framework.UndoRedo.UndoableActionArgs type.");

            UndoableActionArgs args = (UndoableActionArgs) e;
            m_KnowledgeObjectContext = args.CurrentKnowledgeObjectContext;

            Postcondition.Check(m_KnowledgeObjectContext != null, "Invalid knowledge object context in event arguments.");

            // Save the old transformation of the current camera
            m_OldTransform = m_N3DFactory.PrimitivesFactory.CreateMatrix4x4();

            // The matrix is copied into a new factory matrix rather than kept as the argument
            // object.
            m_OldTransform.AddTransform((IMatrix4x4)((object[])((UndoableActionArgs)e).Param)[0]);

            return null;
        }

        public override IUndoRedoOperation OnAfter(object sender, EventArgs e)
        {
            Precondition.Check(e is UndoableActionArgs, "Invalid event arguments. Event arguments must be convertible to RallaLia.PKM.Framework.UndoRedo.UndoableActionArgs type.");

            UndoableActionArgs args = (UndoableActionArgs)e;
            // The stored context is only filled in if OnBefore did not set it. The command itself
            // is built with the context from these arguments.
            if (m_KnowledgeObjectContext == null)
            {
                m_KnowledgeObjectContext = args.CurrentKnowledgeObjectContext;
            }

            string id = args.CurrentKnowledgeObjectContext.ID;

            // Insert the undo command to the stack
            IUndoRedoOperation result = new UndoableCommand(args.CurrentKnowledgeObjectContext, m_OldTransform, (IMatrix4x4)((object[])((UndoableActionArgs)e).Param)[0], (KnowledgeObjectContextState)((object[])((UndoableActionArgs)e).Param)[1]);
            // Returns null when the command is invalid, so no entry is pushed.
            return result.Valid ? result : null;
        }

        #endregion
        
        #region Inner classes

        public class UndoableCommand : BaseUndoableInteraction
        {
            #region Constructor

            public UndoableCommand(IKnowledgeObjectContext context, IMatrix4x4 oldTransformationMatrix, IMatrix4x4 newTransformationMatrix, KnowledgeObjectContextState action)
                : base(context)
            {
                // Both matrices are copied again into the command's own new matrices.
                m_OldTransformationMatrix = m_N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                m_OldTransformationMatrix.AddTransform(oldTransformationMatrix);

                m_NewTransformationMatrix = m_N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                m_NewTransformationMatrix.AddTransform(newTransformationMatrix);

                // MoveCamera gives "Move All" and RotateCamera gives "Rotate All"; any other state
                // leaves the description as an empty string.
                if (action == KnowledgeObjectContextState.MoveCamera)
                {
                    m_Description = "Move All";
                }
                else if (action == KnowledgeObjectContextState.RotateCamera)
                {
                    m_Description = "Rotate All";
                }
            }

            #endregion
            
            #region Public Properties

            private IMatrix4x4 m_OldTransformationMatrix;
            private IMatrix4x4 m_NewTransformationMatrix;

            private string m_Description = String.Empty;

            public override string Description
            {
                get { return m_Description; }
            }

            #endregion

            #region Public methods

            /// <summary>
            /// Ручка отмены режима камеры
            /// </summary>
            public override void Undo()
            {
                ((Framework.ObjectManagement.CameraManagement.Camera) m_KnowledgeObjectContext.Cameras.GetByIndex(0)).Transformation = m_OldTransformationMatrix;
            }

            /// <summary>
            /// Ручка восстановления режима камеры
            /// </summary>
            public override void Redo()
            {
                ((Framework.ObjectManagement.CameraManagement.Camera) m_KnowledgeObjectContext.Cameras.GetByIndex(0)).Transformation = m_NewTransformationMatrix;
            }

            #endregion

            public override bool Valid
            {
                // Valid is false only if either matrix field is null.
                get { return m_OldTransformationMatrix != null && m_NewTransformationMatrix != null; }
            }
        }

        #endregion
    }
}
