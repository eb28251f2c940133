/*
 * Adds a Clicked event to the DataModified contract of IModifcationAlert.
 */
using System;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface.General {
	public interface IClickableControl : IModifcationAlert {
		event EventHandler Clicked;
	}
}
