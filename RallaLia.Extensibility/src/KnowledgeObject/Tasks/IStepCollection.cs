/*
 * An indexable collection of task steps with insertion at an index; it can be randomized and
 * accepts task action visitors.
 */
using System;
using System.Collections;

namespace RallaLia.Extensibility.KnowledgeObject.Tasks
{
	public interface IStepCollection : IAcceptTaskActionVisitors, ICollection, IDisposable
	{
		void Add(ITaskStep step);
		bool Contains(ITaskStep step);
		void Clear();
		int GetIndexOf(ITaskStep step);
		void Insert(int index, ITaskStep step);
		void Remove(ITaskStep step);
		ITaskStep this[int index] { get; }
		void Randomize();
	}
}
