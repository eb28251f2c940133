using System;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;

namespace WebFile
{
    internal static class Constants
    {
        /// <summary>
        /// Reads ask for FILE_BUFFER_SIZE bytes into a buffer of STREAM_BUFFER_SIZE + 1, so
        /// FILE_BUFFER_SIZE must not exceed that.
        /// </summary>
        internal const int STREAM_BUFFER_SIZE = 65536;
        internal const int FILE_BUFFER_SIZE = 65536;

        /// ;-----------------------------------------------------------------------------------------------
        /// <summary>
        ///  Gets the string associated with a certain resource.
        /// </summary>
        /// <param name="stringID">The string ID</param>
        /// <param name="stringInEnglish">The default value which is the English value</param>
        internal static string GetString(string stringID, string stringInEnglish = "")
        {
            if (_resourceMgr == null)
            {
                _resourceMgr = new ResourceManager("WebFile.AllStrings", Assembly.GetExecutingAssembly());
            }
            //Try to get the string
            string uiString;
            uiString = _resourceMgr.GetString(stringID);
            //If we couldn't get it, check if we have a "Default String".  Otherwise, just create an error string
            if (uiString == null)
            {
                if (!string.Empty.Equals(stringInEnglish))
                {
                    uiString = stringInEnglish;
                }
                else
                {
                    uiString = "<ResourceNotFound: " + stringID + ">";
                }
            }

            return uiString;
        }
        private static ResourceManager _resourceMgr;

        [DllImport("Shlwapi.dll", EntryPoint = "StrFormatByteSize")]
        private static extern IntPtr NativeStrFormatByteSize(int dw, StringBuilder pszBuf, int cchBuf);

        public static string StrFormatByteSize(int dw, string pszBuf, int cchBuf)
        {
            StringBuilder buffer = new StringBuilder(cchBuf);
            IntPtr result = NativeStrFormatByteSize(dw, buffer, cchBuf);
            return result == IntPtr.Zero ? null : buffer.ToString();
        }

        internal static int TWO_10 = 1024;
        internal static int TWO_20 = 1024 * 1024;

        /// <summary>
        /// Divides by 2^20 and keeps one decimal. For example, 1572864 gives "1.5 MB", with the
        /// decimal separator taken from the current culture.
        /// </summary>
        public static string ConvertToTwoBase(int value)
        {
            double val = Convert.ToDouble(Convert.ToDouble(value) / Convert.ToDouble(TWO_20));

            return string.Format("{0:0.0} MB", val);
        }
    }
}
