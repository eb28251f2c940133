using System;
using RallaLia.Extensibility.Events;

namespace RallaLia.Extensibility.KnowledgeObject.Constraint
{
	/// <summary>
	/// Base contract for every constraint kind; Type tells the kinds apart, and ID is read-only so
	/// that references to it stay stable.
	/// </summary>
	public interface IConstraint : IDisposable
	{
		/// <summary>
		/// The bool payload carries the new Enabled value.
		/// </summary>
		event EventHandler<EventArgs<bool>> EnabledChanged;

		/// <summary>
		/// Active, Enabled and Visible are separate flags and are set independently.
		/// </summary>
		bool Active { get; set; }
		bool Enabled { get; set; }
		bool Visible { get; set; }
		string Name { get; set; }
		string ID { get; }
		ConstraintType Type { get; }
		/// <summary>
		/// Clone gives a new object, whereas Replace below copies into this existing instance so
		/// that holders of the reference stay valid.
		/// </summary>
		IConstraint Clone();

		/// <summary>
		/// Given another constraint, capture its properties but DO NOT replace this Constraint in the knowledge object.
		/// Similar to a assignment operator for two objects. Because constraints are referenced in multiple places
		/// particulary the GUI, the constraint should never be replaced during an edit like this because this could
		/// could the GUI to hold onto an old constraint object.
		/// </summary>
		/// <param name="source">Constraint to source properties from to replace this Constraint</param>
		void Replace(IConstraint source);
	}
}
