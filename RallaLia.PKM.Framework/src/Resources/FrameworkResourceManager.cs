using System.Resources;

namespace RallaLia.PKM.Framework.Resources
{
    /// <summary>
    /// Reads the Framework's resource strings (messages, the empty configuration XML templates and
    /// the XPath strings the configurations manager searches with) from FrameworkResources.resx.
    /// </summary>
    internal static class FrameworkResourceManager
    {
        private static readonly ResourceManager s_ResourceManager =
            new ResourceManager("RallaLia.PKM.Framework.Resources.FrameworkResources", typeof(FrameworkResourceManager).Assembly);

        internal static string GetString(string name)
        {
            return s_ResourceManager.GetString(name);
        }
    }
}
