using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.UndoRedo;

namespace RallaLia.PKM.UndoRedo
{
	using System;
	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.N3D;

	/// <summary>
	/// Undoable import of a 3D model (raised by KnowledgeObjectContext.Import): OnBefore keeps the
	/// scene the active viewport showed, OnAfter builds the command from the imported file name.
	/// </summary>
	public class ImportAction : BaseAction
	{
		private IScene m_SceneBefore;

		/// <summary>
		/// The before-notice carries no parameters; only the scene shown before the import is kept.
		/// </summary>
		public override IUndoRedoOperation OnBefore(object sender, EventArgs e)
		{
			this.m_KnowledgeObjectContext = ((UndoableActionArgs)e).CurrentKnowledgeObjectContext;
			this.m_SceneBefore = this.m_KnowledgeObjectContext.ActiveViewport.RenderViewport.RenderScene;
			return null;
		}

		/// <summary>
		/// Param holds the imported file name first; without it there is nothing to redo and no
		/// entry is made.
		/// </summary>
		public override IUndoRedoOperation OnAfter(object sender, EventArgs e)
		{
			UndoableActionArgs args = (UndoableActionArgs)e;
			Precondition.ObjectNotNull(this.m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
			string filename = (args.Param != null && args.Param.Length > 0) ? args.Param[0] as string : null;
			IUndoRedoOperation command = new ImportAction.UndoableCommand(this.m_KnowledgeObjectContext, this.m_SceneBefore, filename);
			if (command.Valid)
			{
				return command;
			}
			return null;
		}

		#region Internal Class - UndoableCommand

		/// <summary>
		/// Undo shows the scene from before the import again; redo imports the file once more.
		/// </summary>
		public class UndoableCommand : BaseUndoRedoOperation
		{
			private IKnowledgeObjectContext m_KnowledgeObjectContext;
			private IScene m_SceneBefore;
			private string m_FileName;

			public UndoableCommand(IKnowledgeObjectContext context, IScene sceneBefore, string filename)
			{
				this.m_KnowledgeObjectContext = context;
				this.m_SceneBefore = sceneBefore;
				this.m_FileName = filename;
			}

			public override bool Valid
			{
				get { return !string.IsNullOrEmpty(this.m_FileName); }
			}

			public override string Description
			{
				get { return "Import " + this.m_FileName; }
			}

			public override string StackID
			{
				get { return this.m_KnowledgeObjectContext.ID; }
			}

			public override void Undo()
			{
				this.m_KnowledgeObjectContext.ActiveViewport.RenderViewport.RenderScene = this.m_SceneBefore;
			}

			public override void Redo()
			{
				this.m_KnowledgeObjectContext.RedoImport(this.m_FileName);
			}
		}

		#endregion
	}
}
