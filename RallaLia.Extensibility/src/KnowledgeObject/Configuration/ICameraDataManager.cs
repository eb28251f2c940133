/*
 * Declares camera data storage: a Hashtable of all custom views, a base region size with a change
 * event, and calls to add a setting, delete one by name and check whether a name exists.
 */
using System;
using System.Collections;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Configuration
{
    public interface ICameraDataManager : IBaseDataManager, IDisposable
    {
		event EventHandler BaseRegionSizeChanged;

		Hashtable AllCustomViews { get; }

		Size BaseRegionSize { get; set; }

		void AddNewCameraSetting(CameraViewProperties newSetting);

		void DeleteCameraSetting(string settingName);

		bool HasSetting(string settingName);
    }
}
