#region Imported namespaces
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Producer;

using RallaLia.PKM.Framework.Events;

using RallaLia.PKM.N3DServices;

using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

#endregion Imported namespaces

namespace RallaLia.PS.ProducerPlugins.ThumbnailPlugIn
{
    /// <summary>
    /// Sample Plugin class derives from System.ComponentModel.Component to work with the Visual Studio Designer. However it is not necessary to inherit 
    /// from System.ComponentModel.Component to implement necessary functionality within a plugin. A plugin should implement IPlugin as a minimum requirement.
    /// </summary>
    /// <example>This sample shows how to declare and initialize a plugin class.
    /// <code>
    ///	<![CDATA[	Plugin myPlugin = new Plugin();	]]>
    /// </code>
    /// </example>                
    public class Plugin : Component, IProducerPlugin
    {
        #region IPlugin Members

        private static readonly string ActivationString = "none";
        private static readonly string ActivationCode = "02393bea-cc85-4fb1-97c8-9b31931403d4";
        private static readonly string CopyrightString = "© 2009 RALLALIA Corporation. All rights reserved. \n" +
            "Suite 100 100 Example Street, Springfield, ST, A1B 2C3 \n" +
            "Tel: (555) 010-0100 \n" +
            "Fax: (555) 010-0101 \n" +
            "mailto:info@vendor.example \n" +
            "http://www.vendor.example \n" +
            "\n" +
            "This release and related documentation are protected by copyright \n" +
            "and distributed under licenses restricting its use, copying, \n" +
            "distribution, and decompilation. No part of this product or related \n" +
            "documentation may be reproduced in any form by any means without \n" +
            "prior written authorization of RALLALIA Corporation.";

        private static readonly string AuthorString = @"RALLALIA Corporation";
        private static readonly string DescriptionString = @"Thumbnail PlugIn";
        private static readonly string PluginID = "02393bea-cccc-4fb1-97c8-9b31931403d3";
        private static readonly Version CurrentVersion = new Version(2,0);

        private static readonly int MaxThumbnailWidth = 192;
        private static readonly int MaxThumbnailHeight = 192;
        private static readonly string ThumbnailImageFilename = "Thumbnail.jpg";


        /// <summary>
        /// The name of a plugin.
        /// </summary>
        public string Name
        {
            get { return DescriptionString; }
        }
        public Guid ID
        {
            // The GUID is parsed from the constant on each call, so every call returns the same
            // value.
            get { return new Guid(PluginID); }
        }

        /// <summary>
        /// A brief description of the activity a plugin provides.
        /// </summary>
        public string Description
        {
            // Description returns the same text as Name.
            get { return DescriptionString; }
        }
        
        /// <summary>
        /// The entity responsible for creation and maintenance of a plugin.
        /// </summary>
        public string Author
        {
            get { return AuthorString; }
        }
       
        /// <summary>
        /// The version of a plugin.  Used for compatibility testing and in log messages.
        /// </summary>
        public Version Version
        {
            get { return CurrentVersion; }
        }

        /// <summary>
        /// Copyright information related to a plugin.
        /// </summary>
        public string Copyright
        {
            get { return CopyrightString; }
        }        

        public IDictionary<string, string> AdditionalAttributes
        {
            get 
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                // The host receives a single attribute: the activation code under the key "none".
                dictionary.Add( ActivationString, ActivationCode );
                return dictionary;
            }
        }

        #endregion IPlugin Members
        #region Constructor and Dispose

        private IProducerHost m_Host;
        private object m_EventHubKey;
        
        public Plugin()
        {            
            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();
        }

        /// <summary>Constructor when an inheriting class is also inheriting from <see cref="System.ComponentModel.Component"/> class.
        /// This constructor supports the Class Composition Designer.</summary>
        public Plugin( IContainer container )
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add( this );
            InitializeComponent();
        }

        /// <summary>
        /// Only the designer container is owned here. Bitmaps and streams are released inside the
        /// capture handler itself.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                if ( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion Constructor and Dispose
        #region IPlugin Members
        /// <summary>
        /// Called by host to initialize plugin.
        /// </summary>
        /// <remarks>
        /// Called by host to initialize plugin.  This initialization should provide subscriptions to events within IPlugin relating to events such as data modified
        /// etc.
        /// </remarks>    
        /// <param name="host">Reference to host.</param>        
        public void Initialize( RallaLia.Extensibility.Plugins.IHost host )
        {
            Precondition.ArgumentNotNull( host, "host");
            // Checked first, so the "as" cast below never passes null to the producer overload.
            Precondition.Check( host is IProducerHost, "Host is not Producer" );

            this.Initialize( host as IProducerHost );
        }

        public void Initialize(IProducerHost host)
        {
            Precondition.ArgumentNotNull( host, "host" );

            m_Host = host;
            // Only session events are hooked here. The per-context events are hooked once a
            // context is activated.
            m_Host.CurrentSession.ContextActivated += new EventHandler(OnContextActivated);
            m_Host.CurrentSession.ContextDisposed += new EventHandler(OnContextDisposed);
        }

        private void OnSetConfigurationStart(object sender, RallaLia.PKM.Framework.Events.SetConfigurationStart.Arguments arguments)
        {
            Precondition.ObjectNotNull(m_Host, "m_Host");
            Precondition.ObjectNotNull(m_Host.CurrentSession, "m_Host.CurrentSession");
            Precondition.ObjectNotNull(m_Host.CurrentSession.Context, "m_Host.CurrentSession.Context");
            // Both limits are 192, so this ratio is 1.0 and the branch below only asks whether the
            // capture is wider than it is tall.
            double ApectRatio = MaxThumbnailWidth / MaxThumbnailHeight;
            int width, height;
            int curWidth = 0, curHeight = 0;

            // Load Current Screen Shot
            Bitmap curImage = m_Host.CurrentSession.Context.ActiveViewport.CurrentImage(
                m_Host.CurrentSession.Context.ActiveViewport.Size.Width,
                m_Host.CurrentSession.Context.ActiveViewport.Size.Height,
                PixelFormat.Format32bppArgb);

            // Compute desired image size
            if ((double)curImage.Width / (double)curImage.Height > ApectRatio)
            {
                width = MaxThumbnailWidth;
                // Rounding to the nearest pixel: a 1000×333 capture gives 333 × 0.192 = 63.9,
                // which becomes 64.
                height = (int)Math.Round((double)curImage.Height * ((double)width / (double)curImage.Width), 0);
            }
            else
            {
                height = MaxThumbnailHeight;
                width = (int)Math.Round((double)curImage.Width * ((double)height / (double)curImage.Height), 0);
            }
            // Re-size image
            Bitmap img = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(img))
            {
                graphics.DrawImage(curImage, 0, 0, width, height);
            }

            // Add Thumbnail into 3KO
            MemoryStream thumbnailStream = new MemoryStream();
            try
            {
                // The thumbnail is written into the package file of the active content, at the
                // path it reports.
                ZipFile packageFile = new ZipFile(m_Host.CurrentSession.Context.KnowledgeObject.KnowledgeObjectFilePath);
                img.Save(thumbnailStream, ImageFormat.Jpeg);
                // Saving leaves the stream position at its end, so rewind it before the package
                // reads it.
                thumbnailStream.Seek(0, SeekOrigin.Begin);
                // Replace an existing thumbnail entry rather than adding a second one with the
                // same name.
                if (packageFile.IsInnerFileExist(ThumbnailImageFilename))
                {
                    packageFile.EditInnerFile(ThumbnailImageFilename, thumbnailStream);
                }
                else
                {
                    packageFile.AddInnerFile(ThumbnailImageFilename, thumbnailStream);
                }

                // Refresh View : 
                EventHub eventHub = EventHubController.Instance[ m_Host.CurrentSession.Context.EventHubKey];
                IEvent contextRenameEvent = eventHub.Events[typeof(RallaLia.PKM.Framework.Events.ContextModified)];
                contextRenameEvent.Invoke(this, new RallaLia.PKM.Framework.Events.ContextModified.Arguments(new RallaLia.PKM.Framework.Events.ContextModified.Arguments.Values(m_Host.CurrentSession.Context, true)));
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("The 3KO is locked and cannot be accessed. Please close any non-producer applications currently accessing the 3KO file.", "Thumbnail Generation Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on success and on failure, so the stream and both bitmaps are released
                // either way.
                thumbnailStream.Close();
                thumbnailStream.Dispose();
                curImage.Dispose();
                img.Dispose();
            }
        }

        #endregion IPlugin Members

        /// <summary>
        /// Undoes the registration made in OnConfigurationInitialized for the same hub key.
        /// </summary>
        private void OnContextDisposed(object sender, EventArgs e)
        {
            // Without an activated context there is no key and nothing to unregister.
            if (m_EventHubKey != null)
            {
                EventHub eventHub = EventHubController.Instance[ m_EventHubKey];
                // The delegate is built for the same instance and method as the one registered.
                eventHub.UnRegisterAsListenerForEvent(typeof(RallaLia.PKM.Framework.Events.SetConfigurationStart),
                    new RallaLia.PKM.Framework.Events.SetConfigurationStart.SetConfigurationStartDelegate(this.OnSetConfigurationStart));

            }
        }

        /// <summary>
        /// Runs only after OnContextActivated has stored m_EventHubKey and subscribed this handler.
        /// </summary>
        private void OnConfigurationInitialized(object sender, EventArgs e)
        {
            EventHub eventHub = EventHubController.Instance[m_EventHubKey];
            eventHub.RegisterAsListenerForEvent(typeof(RallaLia.PKM.Framework.Events.SetConfigurationStart),
                new RallaLia.PKM.Framework.Events.SetConfigurationStart.SetConfigurationStartDelegate(this.OnSetConfigurationStart));
        }


        /// <summary>
        /// The handler chain runs in this order: activation, then configuration initialized, then
        /// every configuration start.
        /// </summary>
        private void OnContextActivated(object sender, EventArgs e)
        {
            Console.WriteLine("Context Activated!");
            // The key is stored so that the later handlers and OnContextDisposed reach the same
            // hub.
            m_EventHubKey = m_Host.Context.EventHubKey;
            m_Host.CurrentSession.Context.ConfigurationInitialized += new EventHandler(OnConfigurationInitialized);
        }

        /// <summary>For Class Composition Designer support, initialize the plugin.</summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Plugin));
        }

        #region Required Designer variable declarations

        private IContainer components;

        #endregion Required Designer variable declarations
    }
}
