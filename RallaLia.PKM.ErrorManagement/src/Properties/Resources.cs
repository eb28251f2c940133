using System.IO;

namespace RallaLia.PKM.ErrorManagement.Properties
{
    /// <summary>
    /// Reads the resources embedded in this assembly.
    /// </summary>
    internal static class Resources
    {
        private static string s_KnownErrors;

        /// <summary>
        /// The built-in catalogue of known errors (KnownErrors.xml), read once.
        /// </summary>
        internal static string KnownErrors
        {
            get
            {
                if (s_KnownErrors == null)
                {
                    using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream(
                        "RallaLia.PKM.ErrorManagement.Properties.KnownErrors.xml"))
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        s_KnownErrors = reader.ReadToEnd();
                    }
                }

                return s_KnownErrors;
            }
        }
    }
}
