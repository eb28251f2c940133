using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System.Xml.XPath;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.Utility;

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
	public class CalloutDataManager : BaseDataManager, ICalloutDataManager
	{
        public const string DataReferenceType = "callout";
        public const string CALLOUT_XML_NAME = "callouts";
		/// <summary>
		/// Initializes a new instance of the <see cref="CalloutDataManager"/> class.
		/// </summary>
        public CalloutDataManager(object eventHubKey, IKnowledgeObjectContext context)
			: base(eventHubKey, context)
		{
		}

        /// <summary>
        /// Created on first access and then shared by every manager and saver.
        /// </summary>
        public static CalloutsSerializer CalloutXmlSerializer
        {
            get
            {
                if (m_CalloutXmlSerializer == null)
                {
                    m_CalloutXmlSerializer = new CalloutsSerializer();
                }

                return m_CalloutXmlSerializer;
            }
        }

		#region Public Constants

#warning this stylesheet is specific to PKM 2.0 and is only intended to be used for transforming Version 2.0 DataObjects to Version 3.0
		/// <summary>
		/// Represents the name used for retrieving the data of the required stylesheet used for the use case in which an Mgp file is opened that has a data version between 2.0 and 3.0.
		/// </summary>
        public static readonly string CalloutTransformStylesheet1_1 = "RallaLia.PKM.Framework.Resources.Schemas.Callout.callouts.xslt";
        static readonly Version Version3_1 = new Version("3.1");
        static readonly Version Version4_0 = new Version("4.0");
        static readonly Version Version4_1 = new Version("4.1");

		/// <summary>
		/// Represents the name used for retrieving the data of the required stylesheet used for the use case in which an Mgp file is opened that has a data version earlier than 4.0.
		/// </summary>
        public static readonly string CalloutTransformStylesheet4_0 = "RallaLia.PKM.Framework.Resources.Schemas.Callout.Callouts4_0.xslt";
        public static readonly string CalloutTransformStylesheet4_1 = "RallaLia.PKM.Framework.Resources.Schemas.Callout.Callouts4_1.xslt";

		/// <summary>
		/// Represents the name used for retrieving the data of the required XML Schema (XSD) for this knowledge object type within this version of the application.
		/// </summary>
        public static readonly string SchemaLocation = "RallaLia.PKM.Framework.Resources.Schemas.Callout.callouts.xsd";

		/// <summary>
		/// Represents the name used for passing the width of the viewport to the Xslt, if needed.
		/// </summary>
        static readonly string XslViewportWidthParam = "viewportWidth";
        /// <summary>
        /// Represents the name used for passing the height of the viewport to the Xslt, if needed.
        /// </summary>
        static readonly string XslViewportHeightParam = "viewportHeight";

		/// <summary>
		/// Represents the name used for constructing folder names where Callout images are to be stored.
		/// </summary>
        static readonly string ImageFolderName = "calloutimages\\";

		#endregion

		#region Internal Methods

		/// <summary>
		/// Prepares the Xsl transform and XsltArgumentList to be used during an upgrade to the current/latest data format.
		/// </summary>
		internal static void PrepareTransformCollections(Version versionToBeLoaded, IKnowledgeObjectContext context, out ArrayList styleSheetCollection, out ArrayList styleSheetArguments)
		{
            Precondition.ArgumentNotNull(context, "context");

            // Code is required to prepare the Callout transformation stylesheets and arguments
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            styleSheetCollection = new ArrayList();
            styleSheetArguments = new ArrayList();

            // Upgrade steps are cumulative and are applied in the order added. A 2.x or 3.0 file
            // gets all three stylesheets, a 3.1 file gets the 4.0 and 4.1 ones, and a 4.0 file
            // gets only the 4.1 one. A 4.1 or later file gets none, so both lists come back empty.
            if (versionToBeLoaded < Version3_1) // i.e. 3.0 or 2.x
            {
                // Get the stylesheet and add it to the list.
                XPathDocument styleSheet1_1 = new XPathDocument(currentAssembly.GetManifestResourceStream(CalloutDataManager.CalloutTransformStylesheet1_1));
                styleSheetCollection.Add(styleSheet1_1);

                // Get the arguments used for the given stylesheet and add another set of arguments to the list.
                XsltArgumentList styleSheetArgs = new XsltArgumentList();
                // The first stylesheet is given the active viewport's current width and height, so
                // the context must have an active viewport when a file older than 3.1 is upgraded.
                styleSheetArgs.AddParam(CalloutDataManager.XslViewportWidthParam, String.Empty, context.ActiveViewport.Size.Width);
                styleSheetArgs.AddParam(CalloutDataManager.XslViewportHeightParam, String.Empty, context.ActiveViewport.Size.Height);
                styleSheetArguments.Add(styleSheetArgs);
            }

            if (versionToBeLoaded < Version4_0)
            {
                XPathDocument styleSheet4_0 = new XPathDocument(currentAssembly.GetManifestResourceStream(CalloutDataManager.CalloutTransformStylesheet4_0));
                styleSheetCollection.Add(styleSheet4_0);
                // Each stylesheet needs an entry at the same index in the argument list. A null
                // placeholder keeps the two lists aligned when a stylesheet takes no parameters.
                styleSheetArguments.Add(null);
            }

            if (versionToBeLoaded < Version4_1)
            {
                XPathDocument styleSheet4_1 = new XPathDocument(currentAssembly.GetManifestResourceStream(CalloutDataManager.CalloutTransformStylesheet4_1));
                styleSheetCollection.Add(styleSheet4_1);
                styleSheetArguments.Add(null);
            }
        }

        internal static string CalloutXmlPathToImageDirectory(string filename)
        {
            Precondition.ArgumentNotNull(filename, "filename");
            Precondition.ArgumentNotEmpty(filename, "filename");
            char[] pathDivideArray = new char[2] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // Requires a separator somewhere after the first character, so a bare file name or a
            // name whose only separator is at index 0 is rejected.
            Precondition.Argument(filename.LastIndexOfAny(pathDivideArray) > 0, "The filename is not a valid path.");

            // Keeps everything up to and including the last separator, so "C:\proj\callouts" gives
            // "C:\proj\" and the result is "C:\proj\calloutimages\". The last segment is only
            // stripped, so it need not name an existing file.
            string path = filename.Substring(0, filename.LastIndexOfAny(pathDivideArray) + 1);
            return path + ImageFolderName;
        }

		#endregion
		#region BaseDataManager Implementation

		protected override void SaveLoadedData(object sender, Events.DataReferenceLoaded.Arguments dataReferenceLoadedArgs)
		{
            // Load events for another context or another data reference type are ignored. Only a
            // matching event updates the current data location.
            if (this.m_KnowledgeObjectContext == dataReferenceLoadedArgs.ValueObject.Context && dataReferenceLoadedArgs.ValueObject.DataReferenceType == DataReferenceType)
            {
                try
                {
                    this.m_CurrentDataLocation = dataReferenceLoadedArgs.ValueObject.DataReferencePath;
                }
                catch (InvalidCastException ex)
                {
                    // A failed cast is reported in a message box and the current data location is
                    // left unchanged.
                    MessageBox.Show("CalloutDataManager.SaveLoadedData: " + ex.Message);
                }
            }
		}

		protected override void CurrentDataLocationChangedHandler(object sender, Events.CurrentDataLocationChanged.Arguments currentDataLocationChangedArgs)
		{
            // The same filter as for load events applies, so only location changes for this
            // context's callout data are taken.
            if (this.m_KnowledgeObjectContext == currentDataLocationChangedArgs.ValueObject.Context && currentDataLocationChangedArgs.ValueObject.DataReferenceType == DataReferenceType)
            {
                this.m_CurrentDataLocation = currentDataLocationChangedArgs.ValueObject.CurrentDataLocation;
            }
        }

        #endregion

        public override void Dispose()
        {
            base.Dispose();
        }
        #region Fields

        private static CalloutsSerializer m_CalloutXmlSerializer = null;

        #endregion
    }
}
