using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.UndoRedo;

namespace RallaLia.PKM.UndoRedo
{
	using System;
	using RallaLia.Extensibility.KnowledgeObject;
	using System.Drawing;
    using RallaLia.PKM.Framework.Events;
    using RallaLia.PKM.Events;

	/// <summary>
	/// Undoable action that scales the scene around a center point.
	/// </summary>
	public class ScaleAction : BaseAction
	{
		/// <summary>
		/// Occurs after the part is scaled. Supported by <see cref="IUndoable">Undoable</see> commands.
		/// </summary>
		/// <param name="sender">Object invoking the method. For example, a class that implements <see cref="ICanvasControl">ICanvasControl</see> could call this method when there is any change to the currently selected part.</param>
		/// <param name="e">Event arguments. The caller can use a class that implements <see cref="IUndoableActionArgs">IUndoableActionArgs</see> and overrides the <see cref="Param">arguments property</see> to save information about the event.</param>
		/// <returns>If the part is scaled, returns an object that implements  <see cref="IUndoRedoOperation">IUndoRedoOperation</see>. Otherwise, returns an object that does nothing.</returns>
		/// <seealso cref=" Param">Param</seealso>
		public override IUndoRedoOperation OnAfter(object sender,EventArgs e)
		{
			// The context is taken from the arguments here because this action has no OnBefore to
			// capture it earlier.
			this.m_KnowledgeObjectContext=((UndoableActionArgs)e).CurrentKnowledgeObjectContext;
			// Param is expected to be an object array holding the scale factor first and the
			// center Point second.
			Object[] param=((UndoableActionArgs)e).Param as Object[];
			string part_id=this.m_KnowledgeObjectContext.ID;
			IUndoRedoOperation command=new ScaleAction.UndoableCommand(this.m_KnowledgeObjectContext,System.Convert.ToDouble(param[0]),(Point)param[1]);
			if(command.Valid)
			{
				return command;
			}
			return null;
		}
	

		#region Internal Class - UndoableCommand

		/// <summary>
		/// This class allows user to undo or redo a scale opertation in a part.
		/// </summary>
		public class UndoableCommand:BaseUndoableInteraction
		{

            private double m_ScaleFactor;
            private Point m_CenterPoint = Point.Empty;

            public UndoableCommand(IKnowledgeObjectContext context, double scale, Point center)
				: base(context)
			{
				// The factor is stored as applied and is inverted only on Undo, so a factor of 2.0
				// is undone by scaling by 0.5 about the same center.
				this.m_ScaleFactor=scale;
                this.m_CenterPoint = center;
			}

			#region IUndoableCommand Members

			/// <summary>
			/// Check if the command is valid. Always true.
			/// </summary>
			public override bool Valid
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Get the description of the undo command.
			/// </summary>
			public override string Description
			{
				get
				{
					// The factor is rounded to two decimals for display only, so 1.2345 reads as
					// "Scale 1 : 1.23 on center {X=..,Y=..}".
					return "Scale 1 : " + string.Format("{0:0.00}", m_ScaleFactor)+" on center "+this.m_CenterPoint.ToString();
				}
			}
			public override void Undo()
			{
				// Dividing by the stored factor assumes it is non-zero; a zero factor yields an
				// infinite scale here.
				this.m_KnowledgeObjectContext.ActiveViewport.ActiveCamera.ScaleScene(1/this.m_ScaleFactor, m_CenterPoint, this.m_KnowledgeObjectContext);
			}

			public override void Redo()
			{
                this.m_KnowledgeObjectContext.ActiveViewport.ActiveCamera.ScaleScene(this.m_ScaleFactor, m_CenterPoint, this.m_KnowledgeObjectContext);
			}
			#endregion
		}
		#endregion
	}
}
