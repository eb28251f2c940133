/*
 * Extends IDisposable with a read-only flag telling whether the object is already disposed.
 */
using System;

namespace RallaLia.Extensibility.KnowledgeObject
{
	public interface IIsDisposed: IDisposable
	{
		bool IsDisposed {get;}
	}
}
