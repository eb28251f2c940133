namespace RallaLia.PKM.UndoRedo
{
	using System;
	using System.Collections.Generic;

	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.ObjectManagement;
	using RallaLia.PKM.Framework.UndoRedo;
	using RallaLia.Extensibility.N3D;
	using RallaLia.Extensibility.KnowledgeObject;

	/// <summary>
	/// This class represents an action to restore the location of parts when exploded
	/// </summary>
	class RestorePartsLocationAction : BaseAction
	{

		#region Methods

		/// <summary>
		/// This overriden method is the implementation of OnBefore method defined in the IOnBeforeAction, the objective of this method 
		/// is to store the state of the Database before the operation occurs
		/// </summary>
		/// <param name="sender">The object through which the method call is invoked</param>
		/// <param name="arguments">The arguments sent by the caller</param>
		/// <returns>The result of the method, if the value returned is null it means that no registry should be written to the stack</returns>
		public override IUndoRedoOperation OnBefore(object sender, EventArgs arguments)
		{
			UndoableActionArgs undoArguments = arguments as UndoableActionArgs;
			Precondition.Check(null != undoArguments, "RestorePartsLocationAction.OnBefore: arguments is not UndoableActionArgs");
			Precondition.Check(3 == undoArguments.Param.Length, "RestorePartsLocationAction.OnBefore: Mismatch parameter count");
			// All three parameters are type-checked up front because the "as" casts below would
			// otherwise produce null without an error.
			Precondition.Check(undoArguments.Param.GetValue(0) is Dictionary<string, IPoint3D>, "RestorePartsLocationAction.OnBefore: Wrong parameter type");
			Precondition.Check(undoArguments.Param.GetValue(1) is Dictionary<string, IPoint3D>, "RestorePartsLocationAction.OnBefore: Wrong parameter type");
			Precondition.Check(undoArguments.Param.GetValue(2) is Action<Dictionary<string, IPoint3D>>, "RestorePartsLocationAction.OnBefore: Wrong parameter type");

			m_KnowledgeObjectContext = undoArguments.CurrentKnowledgeObjectContext;
			Dictionary<string, IPoint3D> initialPartLocations = undoArguments.Param.GetValue(0) as Dictionary<string, IPoint3D>;
			Dictionary<string, IPoint3D> newPartLocations = undoArguments.Param.GetValue(1) as Dictionary<string, IPoint3D>;
			Action<Dictionary<string, IPoint3D>> callback = undoArguments.Param.GetValue(2) as Action<Dictionary<string, IPoint3D>>;

			// The command holds the two location maps and applies them through the callback.
			// Nothing is captured after the restore, so OnBefore alone produces the stack entry.
			IUndoRedoOperation command = new UndoableCommand(undoArguments.CurrentKnowledgeObjectContext, initialPartLocations, newPartLocations, callback);

			return command.Valid ? command : null;
		}

		#endregion Method

		#region Internal Class

		/// <summary>
		/// This command class is used to UndoRedo a ExplodeAction
		/// </summary>
		public class UndoableCommand : BaseUndoableInteraction
		{
			#region Fields

			private const string ActionDescription = "Explode Parts";

			private readonly Dictionary<string, IPoint3D> m_InitialPartLocations;

			private readonly Dictionary<string, IPoint3D> m_NewPartLocations;

			private readonly Action<Dictionary<string, IPoint3D>> m_Callback;

			#endregion Fields

			#region Constructor

			/// <summary>
			/// Both dictionaries are stored by reference, so the caller must not change them after
			/// the command is created.
			/// </summary>
			public UndoableCommand(IKnowledgeObjectContext currentContext, Dictionary<string, IPoint3D> initialPartLocations, Dictionary<string, IPoint3D> newPartLocations, Action<Dictionary<string, IPoint3D>> callback)
				: base(currentContext)
			{
				Precondition.ArgumentNotNull(initialPartLocations, "initialPartPositions");
				Precondition.ArgumentNotNull(newPartLocations, "newPartLocations");
				Precondition.ArgumentNotNull(callback, "callback");

				m_InitialPartLocations = initialPartLocations;
				m_NewPartLocations = newPartLocations;
				m_Callback = callback;
			}

			#endregion Constructor

			#region Methods

			/// <summary>
			/// This method restores the parts initial positions
			/// </summary>
			public override void Undo()
			{
				// Undo and redo differ only in which location map is handed to the same callback.
				m_Callback(m_InitialPartLocations);
			}

			/// <summary>
			/// This method explodes the parts
			/// </summary>
			public override void Redo()
			{
				m_Callback(m_NewPartLocations);
			}

			#endregion Methods

			#region Properties

			public override string Description
			{
				get { return ActionDescription; }
			}

			public override bool Valid
			{
				get { return true; }
			}

			#endregion Properties

		}

		#endregion Internal Class

	}
}
