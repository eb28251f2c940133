/*
 * Declares what each plug-in exposes to the host: its identity and descriptive fields, and
 * Initialize, which hands the plug-in an IHost giving it the context, loader, services and 3D
 * factory.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace RallaLia.Extensibility.Plugins
{
    /// <summary>
    /// Interface for all plug-ins. Abstracts basic functionality of all plug-ins.
    /// </summary>
    public interface IPlugin
    {
        string Name                                         { get; }
        Guid ID                                             { get; }
        string Description                                  { get; }
        string Author                                       { get; }
        Version Version                                     { get; }
        string Copyright                                    { get; }
        /// <summary>
        /// Holds extra name and value pairs beyond the fixed fields above.
        /// </summary>
        IDictionary<string, string> AdditionalAttributes    { get; }
        void Initialize(IHost host);
    }
}
