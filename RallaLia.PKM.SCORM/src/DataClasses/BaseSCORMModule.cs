/*
 * Shared base for SCORM publishing modules. It keeps the configuration name and knowledge-object
 * path given at construction, and offers helpers that subclasses use while filling a SCO zip
 * package. CopyInitializationScript reads a JavaScript file embedded in this assembly and writes
 * it into the zip at a fixed relative path. MakeWebPath turns such relative backslash paths into
 * forward-slash paths for web references. The virtual members here return null or only check
 * arguments, so a subclass overrides them to supply wizard pages, a help anchor or real package
 * output.
 */
using System;
using System.IO;
using System.Reflection;

using RallaLia.PKM.SCORM.DataClasses.ManifestClasses;
using RallaLia.PKM.SCORM.DataClasses.MetadataClasses;
using RallaLia.PKM.SCORM.Interfaces;
using RallaLia.PKM.SCORM.UserInterface.Dialogs;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.SCORM.DataClasses {
  /// <summary>
  /// The base class for all the SCORM modules.
  /// </summary>
  internal class BaseSCORMModule : IPersist, IPresent  {
    /// <summary>
    /// Manifest resource name of the embedded script; it must match the name the assembly gives the
    /// resource, or GetManifestResourceStream returns null.
    /// </summary>
    private static readonly string MobilizerInitializationScriptResourcePath = "RallaLia.PKM.SCORM.Resources.WebPage.MobilizerInitialization.js";
    /// <summary>
    /// Path of the script inside the zip, relative to the package root; MakeWebPath turns it into
    /// Scripts/MobilizerInitialization.js.
    /// </summary>
    private const string InitializationScriptDestination = ".\\Scripts\\MobilizerInitialization.js";
    private static readonly char FileSystemDirSeperator = '\\';
    private static readonly char WebDirSeperator = '/';
    private static readonly string FileSystemCurrentDirectory = @".\";
    private string m_ConfigurationName = string.Empty;
    private string m_KnowledgeObjectFilePath = string.Empty;
    public string ConfigurationName {
      get { return m_ConfigurationName; }
    }
    public string KnowledgeObjectFilePath {
      get { return m_KnowledgeObjectFilePath; }
    }
    /// <summary>
    /// The help anchor should be overridden by a derived class.
    /// </summary>
    public virtual string HelpAnchor {
      get { return null; }
    }

    /// <summary>
    /// Both strings must be non-empty; they are stored once and exposed read-only.
    /// </summary>
    public BaseSCORMModule(string configurationName, string knowledgeObjectFilePath) {
      Precondition.Check(!configurationName.Equals(string.Empty), "PublishSCORM: The configuration name cannot be an empty string.");
      Precondition.Check(!knowledgeObjectFilePath.Equals(string.Empty), "PublishSCORM: The path to the knowledge objectcannot be an empty string.");

      m_ConfigurationName = configurationName;
      m_KnowledgeObjectFilePath = knowledgeObjectFilePath;
    }
    public virtual BaseSCORMWizardPage[] CreateUIPages() {
      return null;
    }
    // outputLocation does not include the file name e.g., "C:\usr\temp" and NOT "C:\usr\temp\sco.zip"
    public virtual void CreatePackage(string outputLocation, bool publishAsDKO, PackageData packageData) {
       // The base version only checks its arguments and writes nothing.
       Precondition.ObjectNotNull(outputLocation, "outputLocation");
       Precondition.ObjectNotNull(packageData, "packageData");
    }
    protected void CopyInitializationScript(ZipFile scoZipFile) {
      Precondition.Check(!(scoZipFile == null), "BaseSCORMModule.CopyInitializationScript: The zip file object cannot be null.");
      // The stream is disposed when the using block ends, right after AddInnerFile returns.
      using (Stream initializationScriptStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(MobilizerInitializationScriptResourcePath)) {
        Invariant.Check(!(initializationScriptStream == null), "BaseSCORMModule.CopyInitializationScript: The initialization script stream cannot be null.");
        scoZipFile.AddInnerFile(InitializationScriptDestination, initializationScriptStream);
      }
      Postcondition.Check(scoZipFile.IsInnerFileExist(InitializationScriptDestination), "BaseSCORMModule.CopyInitializationScript: error copying initialization script into the SCO package.");
    }
    protected static string MakeWebPath(string path) {
      // Example: .\Scripts\a.js loses its leading .\ and becomes Scripts/a.js; a path without that
      // prefix only has its backslashes replaced.
      if(path.StartsWith(FileSystemCurrentDirectory)){
        path = path.Substring(FileSystemCurrentDirectory.Length);
      }
      path = path.Replace(FileSystemDirSeperator, WebDirSeperator);
      return path;
    }
  }
}
