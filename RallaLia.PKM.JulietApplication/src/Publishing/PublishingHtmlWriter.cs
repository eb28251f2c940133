using System;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication.Resources;
using RallaLia.PKM.JulietApplication.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.Publishing
{
    /// <summary>
    /// The PublishingHtmlWriter is an encapsulation of the 
    /// necessary information needed to write a html output for the
    /// publish html event.
    /// </summary>
    public class PublishingHtmlWriter
    {
        /// <summary>
        /// The configuration name and 3KO path are assigned before the existence check, so a
        /// missing file throws with those two fields already set.
        /// </summary>
        private string m_3KOFilepath = string.Empty;
        private string m_ConfigurationToLoad = string.Empty;
        private string m_OutputFilePath = string.Empty;
        private string m_DKOFilename = string.Empty;
        private string m_StartTaskID = string.Empty;
        /// <summary>
        /// Selects the content path written to %f% and what is copied next to the output: nothing
        /// (None), the 3KO file (ThreeKO) or an expanded model in the "model" subfolder (DKO).
        /// </summary>
        PublishingHtmlDialog.PublishHTMLEventArguments.IncludedContentType m_IncludeContentType;
        bool m_IsUseAbsoluteFilePath;
        Size m_MobilizerSize;
        bool m_IsAutofitRequired;

        private static readonly string ErrorConfigurationNameNull = "PUBLISH_ERROR_CONFIGURATIONNAME_NULL";
        private static readonly string ErrorConfigurationNameEmpty = "PUBLISH_ERROR_CONFIGURATIONNAME_EMPTY";
        private static readonly string Error3koFilePathNull = "PUBLISH_ERROR_3KOFILEPATH_NULL";
        private static readonly string Error3koFilePathEmpty = "PUBLISH_ERROR_3KOFILEPATH_EMPTY";
        private static readonly string ErrorOutputFilePathNull = "PUBLISH_ERROR_OUTPUTFILEPATH_NULL";
        private static readonly string ErrorOutputFilePathEmpty = "PUBLISH_ERROR_OUTPUTFILEPATH_EMPTY";
        private static readonly string TemplatesFolderName = "PUBLISH_TEMPLATES_FOLDER";
        private static readonly string StandardHtml = "PUBLISH_STANDARDHTML_FILENAME";
        private static readonly string MobilizerInitializationScriptResourcePath = "RallaLia.PKM.JulietApplication.Publishing.Templates.MobilizerInitialization.js";
        private static readonly string InitializationScriptFileName = "MobilizerInitialization.js";

        /// <summary>
        /// The verbatim value is two backslash characters, so each separator becomes a pair, e.g.
        /// C:\a\x.3ko becomes C:\\a\\x.3ko.
        /// </summary>
        private static readonly string DoubleBackslash = "\\\\";
        private static readonly char ForwardSlash = '/';
        private static readonly string DKO_SUBDIRECTORY = "model";

        /// <summary>
        /// Creates a new instance of PublishHtmlWriter
        /// </summary>
        /// <param name="knowledgeObjectFilepath"> Path to the 3KO file </param>
        /// <param name="configurationName">Name of the configuration to load in the html</param>
        /// <param name="outputFilePath">File location where the html output should be written</param>
        /// <param name="dkoFilename">
        /// String containing the name of the dko file to reference in the HTML.
        /// May be null, if IncludedContentType is not DKO.
        /// </param>
        /// <param name="includeContentType">Option to specify if the html should include the content</param>
        /// <param name="useAbsoluteFilepath">Flag to determine if the paths to the mobilizer files should be relative or absolute</param>
        /// <param name="mobilizerSize">Size of the mobilizer view written into the html</param>
        /// <param name="isAutofitRequired">Flag written into the html to determine if the view should autofit</param>
        public PublishingHtmlWriter(string knowledgeObjectFilepath, string configurationName, string outputFilePath, string dkoFilename, 
            PublishingHtmlDialog.PublishHTMLEventArguments.IncludedContentType includeContentType, bool useAbsoluteFilepath, Size mobilizerSize, bool isAutofitRequired)
        {
            // Preconditions
            Precondition.Check(configurationName != null, Juliet.GetString(ErrorConfigurationNameNull));
            // An empty name is rejected as well as null, because the name is URL-encoded into %c%
            // and an empty value would load no configuration.
            Precondition.Check(configurationName != string.Empty, Juliet.GetString(ErrorConfigurationNameEmpty));
            
            Precondition.Check(knowledgeObjectFilepath != null, Juliet.GetString(Error3koFilePathNull));
            Precondition.Check(knowledgeObjectFilepath != string.Empty, Juliet.GetString(Error3koFilePathEmpty));
            
            Precondition.Check(outputFilePath != null, Juliet.GetString(ErrorOutputFilePathNull));
            Precondition.Check(outputFilePath != string.Empty, Juliet.GetString(ErrorOutputFilePathEmpty));

            // Only the DKO mode reads dkoFilename; the other modes accept null or empty.
            Precondition.Check(includeContentType != PublishingHtmlDialog.PublishHTMLEventArguments.IncludedContentType.DKO || (dkoFilename != null && dkoFilename.Length > 0),
                "dkoFilename must be specified if including a DKO with the published content.");

            m_ConfigurationToLoad = configurationName;
            m_3KOFilepath = knowledgeObjectFilepath;
            // The file must exist because WriteHTML may copy it or expand it into a DKO model;
            // this throws FileNotFoundException rather than a Precondition failure.
            if(!File.Exists(knowledgeObjectFilepath))
            {
                throw new FileNotFoundException("The specified 3KO file could not be found.");
            }
            m_OutputFilePath = outputFilePath;
            m_DKOFilename = dkoFilename;
            m_IncludeContentType = includeContentType;
            m_IsUseAbsoluteFilePath = useAbsoluteFilepath;
            m_MobilizerSize = mobilizerSize;
            m_IsAutofitRequired = isAutofitRequired;
        }

        #region setters
        /// <summary>
        /// Sets the starting Task ID.
        /// </summary>
        /// <param name="startingTaskID">ID of the task to start with</param>
        public void SetStartingTaskID(string startingTaskID)
        {
            // Optional. If this is never called, %t% is replaced with an empty string.
            m_StartTaskID = startingTaskID;
        }
        #endregion

        /// <summary>
        /// Takes the required variables for the publishing and fills in a 
        /// template to open the 3KO.
        /// </summary>
        /// <returns>true unless exporting the DKO failed</returns>
        public bool WriteHTML()
        {
            // Only the DKO export can turn this false; file errors are thrown rather than
            // returned.
            bool retVal = true;

            // open the file
            string templatesFolder = this.GetType().Namespace + "." + Juliet.GetString(TemplatesFolderName) + "." + Juliet.GetString(StandardHtml);
            // The resource name is the namespace, then the localized folder and file names, joined
            // with dots. An unmatched name gives a null stream, so the StreamReader below throws.
            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(templatesFolder);
            StreamReader streamReader = new StreamReader(s);
            string data = streamReader.ReadToEnd();

            // get the name of the 3koFile - this name may be overridden if the output is a DKO

            string ko_fileName = Path.GetFileName(m_3KOFilepath);
            
            // The absolute mode writes the location where the content will actually be found. For
            // ThreeKO and DKO that is beside the output, because the content is copied there. For
            // None it is the original 3KO location.
            if(m_IsUseAbsoluteFilePath)
            {
                // write out absolute file path
                if(m_IncludeContentType == PublishingHtmlDialog.PublishHTMLEventArguments.IncludedContentType.ThreeKO)
                {
                    ko_fileName = Path.Combine(Path.GetDirectoryName(m_OutputFilePath), ko_fileName);
                }
                else if (m_IncludeContentType == PublishingHtmlDialog.PublishHTMLEventArguments.IncludedContentType.DKO)
                {
                    ko_fileName = Path.Combine(Path.Combine(Path.GetDirectoryName(m_OutputFilePath), DKO_SUBDIRECTORY), m_DKOFilename);
                }
                else
                {
                    ko_fileName = m_3KOFilepath;
                }

                // The doubling is applied last, after Path.Combine, so every separator in the
                // combined path is doubled.
                ko_fileName = ko_fileName.Replace(Path.DirectorySeparatorChar.ToString(), DoubleBackslash);
            }
            else 
            {
                // write out relative file path
                if(m_IncludeContentType == PublishingHtmlDialog.PublishHTMLEventArguments.IncludedContentType.None)
                {
                    // Example: output C:\a\b\out.html with 3KO C:\a\c\x.3ko gives ..\c\x.3ko,
                    // which is then written as ../c/x.3ko.
                    ko_fileName = EvaluateRelativePath(m_OutputFilePath, m_3KOFilepath);
                    ko_fileName = ko_fileName.Replace(Path.DirectorySeparatorChar, ForwardSlash);
                }
                else if(m_IncludeContentType == PublishingHtmlDialog.PublishHTMLEventArguments.IncludedContentType.ThreeKO)
                {
                    // The copied 3KO sits beside the HTML, so the bare file name is enough. It
                    // normally has no separator, so this replace usually changes nothing.
                    ko_fileName = ko_fileName.Replace(Path.DirectorySeparatorChar.ToString(), DoubleBackslash);
                }
                else if (m_IncludeContentType == PublishingHtmlDialog.PublishHTMLEventArguments.IncludedContentType.DKO)
                {
                    ko_fileName = Path.Combine(DKO_SUBDIRECTORY, m_DKOFilename);
                    ko_fileName = ko_fileName.Replace(Path.DirectorySeparatorChar.ToString(), DoubleBackslash);
                }
            }

            // Replace the template variables with appropriate values
            string output = data.Replace("%f%", System.Web.HttpUtility.UrlPathEncode(ko_fileName));
            output = output.Replace("%c%", System.Web.HttpUtility.UrlEncode(m_ConfigurationToLoad));
            output = output.Replace("%w%", m_MobilizerSize.Width.ToString());
            output = output.Replace("%h%", m_MobilizerSize.Height.ToString());
            // Boolean.ToString gives "True" or "False"; lower-casing writes the literal true or
            // false.
            output = output.Replace("%r%", m_IsAutofitRequired.ToString().ToLower());
            output = output.Replace("%t%", m_StartTaskID);

            // Create the destination file
            FileStream outputStream = new FileStream(m_OutputFilePath, FileMode.Create);
            using (StreamWriter writer = new StreamWriter(outputStream))
            {
                writer.WriteLine(output);
            }

            // The script is written beside the HTML on every publish, overwriting any earlier
            // copy.
            CopyInitializationScript();

            // copy the 3KO file if appropriate
            if (m_IncludeContentType == PublishingHtmlDialog.PublishHTMLEventArguments.IncludedContentType.ThreeKO)
            {
                // When the 3KO already sits in the output folder, the copy is skipped because
                // source and target would be the same file.
                if (Path.GetDirectoryName(m_3KOFilepath) != Path.GetDirectoryName(m_OutputFilePath))
                {
                    File.Copy(m_3KOFilepath, Path.GetDirectoryName(m_OutputFilePath) + @"\" + Path.GetFileName(m_3KOFilepath), true);
                }
            }
            else if ( m_IncludeContentType == PublishingHtmlDialog.PublishHTMLEventArguments.IncludedContentType.DKO)
            {
                // create the model directory
                string modelPath = Path.Combine(Path.GetDirectoryName(m_OutputFilePath), Path.GetDirectoryName(ko_fileName));
                // delete a file of that name if it exists
                if(File.Exists(modelPath))
                    File.Delete(modelPath);
                // create directory
                Directory.CreateDirectory(modelPath);
                // The export result is the method's only failure signal; the HTML and the script
                // have already been written by this point.
                retVal = KOExpander.ExportDKO(m_3KOFilepath, modelPath);
            }
            
            return retVal;
        }

        /// <summary>
        /// Determines the relative path from the path of the file to the absolutePath
        /// </summary>
        /// <param name="mainDirPath">the absolute path of the file</param>
        /// <param name="absoluteFilePath">the path from which to get the relative path</param>
        /// <returns>the relative path, or absoluteFilePath if the paths share no root</returns>
        private string EvaluateRelativePath(string mainDirPath, string absoluteFilePath)
        {
            Precondition.Check(mainDirPath != null && mainDirPath.Length > 0, "Publishing HTML Writer: mainDirPath is invalid.");
            Precondition.Check(absoluteFilePath != null && absoluteFilePath.Length > 0, "Publishing HTML Writer: absoluteFilePath is invalid.");

            // Both inputs are split on the separator. mainDirPath is a file path, so its last part
            // is the file name and is not counted as a folder.
            string[] firstPathParts = mainDirPath.Trim(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar);
            string[] secondPathParts = absoluteFilePath.Trim(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar);

            int sameCounter = 0;
            int i;
            for (i = 0; i < Math.Min(firstPathParts.Length, secondPathParts.Length); i++)
            {
                // Parts are compared case-insensitively, matching Windows path rules.
                if (firstPathParts[i].ToLower().Equals(secondPathParts[i].ToLower()))
                    sameCounter++;
                else
                    break;
            }   // End of For

            // No common first part (for example, different drives) means no relative form exists,
            // so the absolute path is returned unchanged.
            if (sameCounter == 0)
                return absoluteFilePath;

            string newPath = string.Empty;
            // One ".." is added for each remaining folder of the output path, excluding its file
            // name. For C:\a\b\out.html against C:\a\c\x.3ko (2 shared parts), this gives a single
            // "..".
            for (i = sameCounter; i < firstPathParts.Length-1; i++)
            {
                if (i > sameCounter)
                    newPath += Path.DirectorySeparatorChar;
                newPath += "..";
            }   // End of For

            if(newPath.Length > 0)
                newPath += Path.DirectorySeparatorChar;

            // The unshared tail of the target is appended. When both paths share a folder, the
            // result is only the file name.
            for (i = sameCounter; i < secondPathParts.Length; i++)
            {
                if (i != sameCounter)
                    newPath += Path.DirectorySeparatorChar;
                newPath += secondPathParts[i];
            }

            return newPath;
        }

        /// <summary>Copies the Mobilizer JS initialization script to a location where the
        /// PublishingHtmlWriter can get to it - the same directory as OutputFilePath</summary>
        private void CopyInitializationScript()
        {
            Invariant.Check(m_OutputFilePath != null && m_OutputFilePath != string.Empty,
                "PublishingHtmlWriter.CopyInitializationScript: invalid output path.");

            // The HTML refers to the script by its bare file name, so it must land in the HTML's
            // own folder.
            string scriptOutputDir = Path.GetDirectoryName(m_OutputFilePath);
            string scriptOutputFilepath = Path.Combine(scriptOutputDir, InitializationScriptFileName);

            using (Stream initializationScriptStream =
                       Assembly.GetExecutingAssembly().GetManifestResourceStream(MobilizerInitializationScriptResourcePath))
            {
                Invariant.ObjectNotNull(initializationScriptStream,
                    "PublishingHtmlWriter.CopyInitializationScript: invalid initialization script");
                using (FileStream fs = new FileStream(scriptOutputFilepath, FileMode.Create))
                {
                    Invariant.ObjectNotNull(fs,
                        "PublishingHtmlWriter.CopyInitializationScript: invalid initialization script output stream");
                    using (StreamWriter scriptWriter = new StreamWriter(fs))
                    {
                        StreamReader scriptReader = new StreamReader(initializationScriptStream);
                        string scriptData = scriptReader.ReadToEnd();
                        // An empty embedded resource is treated as a broken build rather than
                        // written out as an empty script.
                        Invariant.Check(scriptData != null && scriptData != string.Empty,                            
                            "PublishingHtmlWriter.CopyInitializationScript: invalid initialization script data");
                        scriptWriter.Write(scriptData);
                    }
                }
            }
        }
    }
}
