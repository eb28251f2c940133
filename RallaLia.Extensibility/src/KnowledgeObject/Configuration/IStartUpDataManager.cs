/*
 * Declares start-up state handling: one call prepares and loads the state, another reloads it, and
 * StartUpState gives read access to it.
 */
using System;

namespace RallaLia.Extensibility.KnowledgeObject.Configuration
{
    public interface IStartUpDataManager : IBaseDataManager, IDisposable
    {
		void PrepareAndLoadStartupSate();

        void ReloadStartupState();

        IStartUpState StartUpState { get; }
    }
}
