/*
 * Lets implementers raise a DataModified event for subscribed handlers.
 */
using System;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface {
	public interface IModifcationAlert {
		event EventHandler DataModified;
	}
}
