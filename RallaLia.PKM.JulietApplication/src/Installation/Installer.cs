/*
 * Runs during installation and copies activation data files into the machine-wide application data
 * folder. Install first runs the base implementation, then SetupActivation. SetupActivation reads
 * every *.data file from a "temp" folder next to the calling assembly. It writes each file into
 * CommonApplicationData\RALLALIA\ and only replaces lines that begin with "DA=". It then deletes
 * the temp folder. I/O, access and argument failures are rethrown as InstallException so the
 * install fails.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.Installation
{
    /// <summary>
    /// RunInstaller(true) lets installer tooling such as InstallUtil find and run this class.
    /// </summary>
    [RunInstaller(true)]
    public class Installer : System.Configuration.Install.Installer
    {
        /// <summary>
        /// Created in InitializeComponent and released in Dispose(true).
        /// </summary>
        private System.ComponentModel.Container components;

        public Installer()
        {
            // This call is required by the Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Install anything needed as well as default impl.
        /// </summary>
        /// <param name="savedState"></param>
        public override void Install(IDictionary savedState)
        {
            // The base implementation runs before the data files are copied, and an
            // InstallException from SetupActivation propagates out of Install and fails the
            // install.
            base.Install(savedState);

            SetupActivation();
        }

        /// <summary>
        /// Do commit.
        /// </summary>
        /// <param name="savedState"></param>
        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
        }

        /// <summary>
        /// Do rollback.
        /// </summary>
        /// <param name="savedState"></param>
        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Copy the activation data files to the common application data folder.
        /// </summary>
        private void SetupActivation()
        {
            // TempDirectory begins with a backslash, so it can be appended straight to the
            // assembly's folder.
            string tempInstallPath = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location) + TempDirectory;
            // RallaLiaDirectory starts and ends with a backslash, so file names can be appended
            // directly.
            string finalInstallPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + RallaLiaDirectory;

            // If the temp folder is absent, the method returns without copying anything and
            // without an error.
            if (Directory.Exists(tempInstallPath))
            {
                string[] dataFiles = Directory.GetFiles(tempInstallPath, DataExtension);

                // This throw is outside the try, so the finally below does not run and the temp
                // folder is kept.
                if( dataFiles == null || dataFiles.Length < 1 )
                {
                    throw new InstallException(Juliet.GetString(InstallFailureMessage) + Juliet.GetString(CannotFindDataFile));
                }

                try
                {
                    if (Directory.Exists(finalInstallPath) == false)
                    {
                        Directory.CreateDirectory(finalInstallPath);
                    }

                    foreach (string dataFile in dataFiles)
                    {
                        // Files that already exist at the target are skipped, so running the
                        // installer again keeps earlier activation data.
                        string targetFile = finalInstallPath + Path.GetFileName(dataFile);
                        if (File.Exists(targetFile) == false)
                        {
                            // Source and target are both read and written as UTF-16
                            // (Encoding.Unicode), and lines are copied unchanged apart from the
                            // "DA=" line.
                            StreamReader sr = new StreamReader(dataFile, Encoding.Unicode);
                            try
                            {
                                TextWriter tw = new StreamWriter(targetFile, false, Encoding.Unicode);
                                try
                                {
                                    string text;
                                    while ((text = sr.ReadLine()) != null)
                                    {
                                        if (text.StartsWith(DateActivatedKey))
                                        {
                                            // DaysToMoveForward is -60, so the stored value is
                                            // "DA=" followed by the Ticks (100-nanosecond units)
                                            // of the moment 60 days before installation.
                                            DateTime value = DateTime.Now.AddDays(DaysToMoveForward);
                                            text = DateActivatedKey + value.Ticks.ToString();
                                        }
                                        tw.WriteLine(text);
                                    }
                                    tw.Close();
                                }
                                finally
                                {
                                    if (tw != null)
                                        ((IDisposable)tw).Dispose();
                                }
                                sr.Close();

                            }
                            finally
                            {
                                if (sr != null)
                                    ((IDisposable)sr).Dispose();
                            }
                        }
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    // Only these three exception types are wrapped, and any other exception
                    // propagates as it is, though the finally still runs.
                    throw new InstallException(Juliet.GetString(InstallFailureMessage), ex);
                }
                catch (ArgumentException ex)
                {
                    throw new InstallException(Juliet.GetString(InstallFailureMessage), ex );
                }
                catch (IOException ex)
                {
                    throw new InstallException(Juliet.GetString(InstallFailureMessage), ex);
                }
                finally
                {
                    // The temp folder and everything in it are deleted recursively, whether the
                    // copy succeeded or threw.
                    if (Directory.Exists(tempInstallPath))
                    {
                        Directory.Delete(tempInstallPath, true);
                    }
                }
            }
        }

        /// <summary>
        /// These two strings are resource keys passed to Juliet.GetString, not message text.
        /// </summary>
        private static readonly string CannotFindDataFile = "CannotFindDataFile";
        private static readonly string InstallFailureMessage = "InstallFailureMessage";
        private static readonly string TempDirectory = @"\temp";
        private static readonly string RallaLiaDirectory = @"\RALLALIA\";
        private static readonly string DataExtension = "*.data";
        private static readonly string DateActivatedKey = "DA=";
        /// <summary>
        /// Because the value is negative, AddDays moves the recorded activation date into the past.
        /// </summary>
        private static readonly int DaysToMoveForward = -60;
    }
}
