using System;
using System.Diagnostics;
using System.Windows.Forms;
using RallaLia.Extensibility;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Help
{
    /// <summary>
    /// Shows the help topic a window asks for: from the help web site when HelpFilename is a web
    /// address (the topic is appended to it), otherwise from the compiled help file it names.
    /// </summary>
    public class HelpManager : IHelpManager
    {
        private static readonly HelpManager s_Instance = new HelpManager();

        private HelpManager()
        {
            HelpFilename = string.Empty;
        }

        public static HelpManager Instance
        {
            get { return s_Instance; }
        }

        /// <summary>
        /// The help web site or help file; set by the program at start-up.
        /// </summary>
        public string HelpFilename { get; set; }

        /// <summary>
        /// Opens the help at the topic (the start page for an empty topic). Nothing happens while no
        /// help location is set.
        /// </summary>
        public void ProcessHelpRequest(string topic)
        {
            Precondition.ArgumentNotNull(topic, "topic");
            if (string.IsNullOrEmpty(HelpFilename))
                return;

            Uri site;
            if (Uri.TryCreate(HelpFilename, UriKind.Absolute, out site) &&
                (site.Scheme == Uri.UriSchemeHttp || site.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(new Uri(site, topic).AbsoluteUri);
            }
            else
            {
                System.Windows.Forms.Help.ShowHelp(null, HelpFilename, HelpNavigator.Topic, topic);
            }
        }
    }
}
