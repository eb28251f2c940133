/*
 * Projects values of one accepted type, giving each value a name and listing its direct
 * dependencies.
 */
using System;
using System.Collections.Generic;

namespace RallaLia.PKM.Flows.Producer.DependencyManagement
{
	public interface IDependencyProjector
	{
		Type AcceptedType { get; }

		String GetName(object value);

		IEnumerable<object> GetDirectDependencies(object value);
	}
}
