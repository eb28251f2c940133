namespace RallaLia.PKM.ShaferWrapper
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Wrapper DLL for the Shafer Licence file
    /// </summary>
    public class Shafer : IShaferWrapper
    {
        /// <summary>
        /// Provides the License Server Logging Directory
        /// </summary>
        private static readonly string LicenseDir =
            Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"RALLALIA\License");

        /// <summary>
        /// Variable set by the product
        /// </summary>
        private uint m_SecurityOffset;

        /// <summary>
        /// NSLValidateLibrary values of all the license types for whom NSLGetLibraryStatus function must be able to distinguish
        /// </summary>
        public enum LICTYPE : short
        {
            /// <summary>
            /// License Type unknown
            /// </summary>
            LTYPEUNKNOWN = 0,

            /// <summary>
            /// Trial Period LICTYPE_Trial = 2
            /// </summary>
            LTYPETRIAL = 2,

            /// <summary>
            /// License is Permanent LICTYPE_Perm = 3
            /// </summary>
            LTYPEPERM = 3,

            /// <summary>
            /// License is Permanent Concurrent LICTYPE_PermCon = 4
            /// </summary>
            LTYPEPERMCON = 4,

            /// <summary>
            /// License is Subscription LICTYPE_Sub = 5
            /// </summary>
            LTYPESUB = 5,

            /// <summary>
            /// License is Subscription Concurrent LICTYPE_SubCon = 6
            /// </summary>
            LTYPESUBCON = 6,

            /// <summary>
            /// License is Network LICTYPE_NETWORK = 7
            /// </summary>
            LTYPERESERVED = 7
        }

        /// <summary>
        /// Determines if Shafer activation is online or offline.
        /// </summary>
        public enum ACTTYPE : short
        {
            /// <summary>
            /// Activation is of an unknown type
            /// </summary>
            ATYPEUNKNOWN = 0,

            /// <summary>
            /// Activation was online.
            /// </summary>
            ATYPEONLINE = 1,

            /// <summary>
            /// Activation was offline.
            /// </summary>
            ATYPEOFFLINE = 2,

            /// <summary>
            /// Its value 3 matches "Daemon" in GetActivationType.
            /// </summary>
            ATYPEDAEMON = 3,

            /// <summary>
            /// Its value 4 matches "Reserved" in GetActivationType.
            /// </summary>
            ATYPERESERVED = 4
        }

        /// <summary>
        /// Common Shaffer License Server status.
        /// </summary>
        public enum PrivacyValues : short
        {
            /// <summary>
            /// The off state.
            /// </summary>
            OFF = 0,

            /// <summary>
            /// The on state.
            /// </summary>
            ON = 1,

            /// <summary>
            /// Slack as Rallalia wants. Just some value that is not used explicitly here.
            /// </summary>
            NOT_SET = 2
        }

        /// <summary>
        /// Values in the license status 
        /// </summary>
        public enum LicenseStatus : int
        {
            /// <summary>
            /// Undermined
            /// </summary>
            [Description ("Undetermined")]
            PROD_UNDETERMINED = 0,

            /// <summary>
            /// Product is Authorized = 1
            /// </summary>
            [Description ("Authorized")]
            PROD_AUTHORIZED = 1,

            /// <summary>
            /// Tiral = 2
            /// </summary>
            [Description ("InTrial")]
            PROD_INTRIAL = 2,

            /// <summary>
            /// Concurrent = 3
            /// </summary>
            [Description ("ActivatedConcurrent")]
            PROD_CONCURRENT = 3,

            /// <summary>
            /// Network = 14
            /// </summary>
            [Description ("ActivatedNetwork")]
            PROD_NETWORK = 14,

            /// <summary>
            /// Product is Network Lazy Checkout Code = 15
            /// </summary>
            [Description ("ActivatedNetworkLTCO")]
            PROD_NETWORK_LTCO = 15,

            /// <summary>
            /// Product has expired
            /// </summary>
            [Description ("Product has expired")]
            PROD_PRODEXPIRED = -1,

            /// <summary>
            /// Backtime Counter has been tripped
            /// </summary>
            [Description("Backtime Counter Tripped")]
            PROD_BTCOUNTER = -2,

            /// <summary>
            /// The feature has been switched off.
            /// </summary>
            [Description ("Feature not Authorised")]
            PROD_FAETURESWICHEDOFF = -3,

            /// <summary>
            /// Product or feature not present on server
            /// </summary>
            [Description ("Feature/Product not Found")]
            PROD_PRODFEATNOTFOUND = -4,

            /// <summary>
            /// Licensing Server did not verify the license, meaning license might be hacked
            /// </summary>
            [Description ("License doesn't verify")]
            PROD_LICENSE_DOESNT_VERIFY = -5,

            /// <summary>
            /// The node lock license returned to the license server.
            /// </summary>
            [Description ("Returned license to server")]
            PROD_RETURNED_LICENSE = -6,

            /// <summary>
            /// The system date was set back too far.
            /// </summary>
            [Description ("Date set back too far")]
            PROD_DATE_SET_BACK_TOO_FAR = -7,

            /// <summary>
            /// Product is InActive = -110
            /// </summary>
            [Description ("Product is InActive")]
            PROD_PRODINACTIVE = -110,

            /// <summary>
            /// Invalid Trial Period = -111
            /// </summary>
            [Description ("Invalid Trial Period")]
            PROD_INVALIDTRIAL = -111,

            /// <summary>
            /// Computer ID already activated = -112
            /// </summary>
            [Description ("ComputerID has already been activated")]
            PROD_COMPUTERIDALREADYACTIVE = -112,

            /// <summary>
            /// Trial Expired = -113
            /// </summary>
            [Description ("Trial Expired")]
            PROD_EXPIRED = -113,

            /// <summary>
            /// Licence Code is inactive
            /// </summary>
            [Description ("LicenseCode is inactive")]
            PROD_LCINACTIVE = -114,

            /// <summary>
            /// Not activated the software Exceeded max allowed activations = -115
            /// </summary>
            [Description ("Number of Allowed Activations Exceeded")]
            PROD_NOT_AUTHORIZED = -115,

            /// <summary>
            /// Subscription Expired = -116
            /// </summary>
            [Description ("Subscription Expired")]
            PROD_SUBSCRIPTION_EXPIRED = -116
        }

        /// <summary>
        /// Values in the feature status
        /// </summary>
        public enum FEATSTATUS : int
        {
            /// <summary>
            /// Negative values are failure states, 0 means unset and 1 means authorised.
            /// </summary>
            FEATSTATUS_EXPIRED = -5,

            FEATSTATUS_UNAUTH = -4,

            FEATSTATUS_DENIED = -3,

            FEATSTATUS_UNKNOWN = -2,

            FEATSTATUS_ERROR = -1,

            FEATSTATUS_UNSET = 0,

            FEATSTATUS_AUTH = 1
        }

        // *************************** API Calls *************************


        /// <summary>
        /// Wrapper onto the shafer Application Start Function, without the integer return value
        /// </summary>
        /// <param name="customerId">Shaffer customer ID number</param>
        /// <param name="productId">Shaffer Product ID number</param>
        /// <param name="x">X Key</param>
        /// <param name="y">Y Key</param>
        /// <param name="z">Z Key</param>
        /// <returns>ShaferErrorCodes</returns>
        public ShaferErrorCodes ApplicationStartNsl(int customerId, int productId, uint x, uint y, uint z)
        {
            int success = 0;

            /* :ATTENTION: This is a special value that needs to be generated by the product.
             */
            var server = new Random();
            // Next(1, 500) gives 1 to 499. The same value goes to the library as SecurityValue and
            // into the offset, so both must come from this one variable.
            uint securityRandom = (uint)server.Next(1, 500);

            // The offset is set only when all three keys are non-zero, which also keeps z from
            // being 0 in the modulo. Otherwise m_SecurityOffset keeps its previous value, which is
            // 0 on a new instance, and later results are used as returned.
            if (x != 0 && y != 0 && z != 0)
            {
                this.m_SecurityOffset = CalculateSecurityOffSet(securityRandom, x, y, z);
            }

            // The keys become XML element names, so each one must be a valid XML name.
            var xmlAttributesPlus = new Dictionary<string, string>
                                        {
                                            {"LogLevel", "6"}, 
                                            {"OfflineMode", "0"}, 
                                            {"LogDir", LicenseDir},
                                            {"LogQLen", "300"},
                                            {"CacheQLen", "25"},
                                            {"SoapThreadsMin", "10"},
                                            {"SoapThreadsMax", "10"},
                                            {"ProxyIP", ""},
                                            {"ProxyPort", ""},
                                            {"ProxyUsername", ""},
                                            {"ProxyPassword", ""},
                                            {"NSAEnabled", "0"},
                                            {"NSLEnabled", "1"},
                                            {"SecurityValue", securityRandom.ToString()},
                                            {"WorkDir", LicenseDir},
                                            {"Encrypt", "0"},
                                            {"DaemonIP", ""},
                                            {"DaemonPort", ""},
                                            {"DaemonUser", ""},
                                            {"DaemonPass", ""}
                                        };

            // This gives <data><SHAFERXMLParams><LogLevel>6</LogLevel>…</SHAFERXMLParams></data>,
            // one child element per key. Empty values become empty elements.
            string xmlBuildPlus = ConstructXmlVariableTag(xmlAttributesPlus, "SHAFERXMLParams");
            // The library receives UTF-8 bytes of the XML built above.
            byte[] utf8Plus = Encoding.UTF8.GetBytes(xmlBuildPlus ?? string.Empty);

            // might invoke a different dll version
            try
            {
                // The result of NalpLibOpen is not offset-adjusted, unlike the calls made after
                // start. A non-zero result stops start-up before the library is validated.
                success = NalpLibOpen(utf8Plus);

                if (success != 0)
                {
                    return (ShaferErrorCodes)success;
                }
            }
            catch (BadImageFormatException)
            {
                return (ShaferErrorCodes)success;
            }
            
            // Validation runs only after a successful open. Its result is also used without the
            // offset adjustment.
            success = NSLValidateLibrary(customerId, productId);

            if (success != 0)
            {
                return (ShaferErrorCodes)success;
            }

            // Both this line and the one above return the validation result, so a zero result
            // means open and validation both succeeded.
            return (ShaferErrorCodes)success;
        }

        /// <summary>
        /// This function should be called right at the end of your software program to shut down the NSL library.
        /// </summary>
        /// <returns>ShaferErrorCodes</returns>
        public ShaferErrorCodes ApplicationEndNsl()
        {
            // The close result is returned as is, without subtracting m_SecurityOffset.
            return (ShaferErrorCodes)NalpLibClose();
        }

        /// <summary>
        /// Retreives the Unique ID for this computer platform
        /// </summary>
        /// <param name="computerId">The computer unique ID</param>
        /// <returns>ShaferErrorCodes</returns>
        public ShaferErrorCodes GetComputerId(out string computerId)
        {
            IntPtr myinfo;

            int success = NSLGetComputerID(out myinfo);

            // The raw result is read as the code plus m_SecurityOffset. With an offset of 101, a
            // raw 101 becomes 0. Every wrapper method below does the same subtraction before
            // casting to ShaferErrorCodes.
            success -= (int)this.m_SecurityOffset;

            // The managed string is copied from the native buffer before NSLFree releases it.
            // Reversing these two lines would read freed memory.
            computerId = Marshal.PtrToStringAnsi(myinfo);
            NSLFree(myinfo);

            return (ShaferErrorCodes)success;
        }

        /// <summary>
        /// Wrapper for the function GetLicenseStatus
        /// </summary>
        /// <param name="licenseStatus">License status</param>
        /// <returns>ShaferErrorCodes</returns>
        public ShaferErrorCodes GetLicenseStatus(out ShaferLicenseStatus licenseStatus)
        {
            int status;
            int success = NSLGetLicenseStatus(out status);

            success -= (int)this.m_SecurityOffset;

            // The status is cast without checking that it is a defined member, so unknown values
            // pass through as numbers.
            licenseStatus = (ShaferLicenseStatus)status;

            return (ShaferErrorCodes)success;
        }

        /// <summary>
        /// Wrapper for the function GetLicense
        /// </summary>
        /// <param name="licenseCode">License Code</param>
        /// <returns>ShaferErrorCodes</returns>
        public ShaferErrorCodes GetLicense(string licenseCode)
        {
            // license status as before
            int licStat = 0;
            int success = 0;

            byte[] utf8licenseString = Encoding.UTF8.GetBytes(licenseCode ?? string.Empty);
            // The registration info is always empty in this call.
            byte[] utf8LicenseRegInfoString = Encoding.UTF8.GetBytes(string.Empty);

            // gets the license
            success = NSLGetLicense(licenseCode == string.Empty ? null : utf8licenseString, ref licStat, utf8LicenseRegInfoString);

            success -= (int)this.m_SecurityOffset;

            return (ShaferErrorCodes)success;
        }

        /// <summary>
        /// Wrapper for the Function Return License
        /// </summary>
        /// <param name="licenseCode">License Code</param>
        /// <returns>ShaferErrorCodes</returns>
        public ShaferErrorCodes ReturnLicense(string licenseCode)
        {
            // The status the library writes back into licStat is not passed to the caller.
            int licStat = 0;
            byte[] utf8licenseString = Encoding.UTF8.GetBytes(licenseCode ?? string.Empty);

            int success = NSLReturnLicense(utf8licenseString, ref licStat);

            success -= (int)this.m_SecurityOffset;

            return (ShaferErrorCodes)success;
        }

        /// <summary>
        /// Wrapper for the function Get License Code
        /// </summary>
        /// <param name="currentLicenseCode">The current License Code</param>
        /// <returns>ShaferErrorCodes</returns>
        public ShaferErrorCodes GetLicenseCode(out string currentLicenseCode)
        {
            IntPtr currentCode;
            int success = NSLGetLicenseCode(out currentCode);

            success -= (int)this.m_SecurityOffset;

            // The current code is copied to a managed string before NSLFree releases the pointer.
            currentLicenseCode = Marshal.PtrToStringAnsi(currentCode);
            NSLFree(currentCode);

            return (ShaferErrorCodes)success;
        }

        /// <summary>
        /// Get Trial expiry number of seconds
        /// </summary>
        /// <param name="seconds">Seconds until expiry</param>
        /// <returns>ShaferErrorCodes</returns>
        public ShaferErrorCodes GetTrialExpirySecs(ref int seconds)
        {
            // Only the seconds left are returned. The epoch value the library also fills in is
            // discarded.
            int epochSeconds = 0;

            int success = NSLGetTrialExpSec(ref seconds, ref epochSeconds);

            success -= (int)this.m_SecurityOffset;

            return (ShaferErrorCodes)success;
        }

        /// <summary>
        /// Get Subscription expiry Seconds
        /// </summary>
        /// <param name="seconds">Seconds until expiry</param>
        /// <returns>ShaferErrorCodes</returns>
        public ShaferErrorCodes GetSubscriptionExpirySecs(ref int seconds)
        {
            // As with the trial call, the epoch value is filled in but not returned.
            int epochSeconds = 0;

            int success = NSLGetSubExpSec(ref seconds, ref epochSeconds);

            success -= (int)this.m_SecurityOffset;

            return (ShaferErrorCodes)success;
        }

        /// <summary>
        /// Get Activation Certificate
        /// </summary>
        /// <param name="licenseCode">License Code</param>
        /// <param name="certificate">Activation certificate</param>
        /// <param name="regdata">Registration Data</param>
        /// <returns>ShaferErrorCodes</returns>
        public ShaferErrorCodes GetActivationCert(string licenseCode, out string certificate, string regdata)
        {
            IntPtr cert;
            byte[] utf8licenseString = Encoding.UTF8.GetBytes(licenseCode ?? string.Empty);
            // A null regdata is sent as an empty array, never as a null pointer.
            byte[] utf8RegDataString = Encoding.UTF8.GetBytes(regdata ?? string.Empty);

            int success = NSLGetActivationCertReq(utf8licenseString, utf8RegDataString, out cert);

            success -= (int)this.m_SecurityOffset;
            // The certificate string is copied before its native buffer is freed, and the offset
            // is already removed from the result.
            certificate = Marshal.PtrToStringAnsi(cert);
            NSLFree(cert);

            return (ShaferErrorCodes)success;
        }

        /// <summary>
        /// Methods for offline activation. 
        /// </summary>
        /// <param name="licenseCode">The license Code</param>
        /// <param name="certificate">The certificate</param>
        /// <returns>ShaferErrorCodes</returns>
        public ShaferErrorCodes GetDeactivationCert(string licenseCode, out string certificate)
        {
            IntPtr cert;
            byte[] utf8licenseString = Encoding.UTF8.GetBytes(licenseCode ??string.Empty);

            int success = NSLGetDeactivationCertReq(utf8licenseString, out cert);

            success -= (int)this.m_SecurityOffset;

            // Copy first, then free, in the same order as in GetActivationCert.
            certificate = Marshal.PtrToStringAnsi(cert);
            NSLFree(cert);

            return (ShaferErrorCodes)success;
        }

        /// <summary>
        /// Retrieves the string value that indicates the specified error code
        /// </summary>
        /// <param name="errorCode">The ShaferErrorCode for which to get the expanded status.</param>
        /// <returns>The description of the Shafer defined Enum</returns>
        public string GetErrorMessage(ShaferErrorCodes errorCode)
        {
            // A description is looked up first. Named members without a Description fall back to
            // their name, so the native message is fetched only for values outside the enum.
            string message = GetEnumDescription(errorCode);

            if (message == null)
            {
                IntPtr msg;
                NalpGetErrorMsg((int)errorCode, out msg);
                message = Marshal.PtrToStringAnsi(msg);
                NSLFree(msg);
            }

            // Example: a code whose text is "Foo" with value -5 gives "Error: Foo (-5)".
            return string.Format("Error: {0} ({1})", message, (int)errorCode);
        }

        /// <summary>
        /// Import License Certificates
        /// </summary>
        /// <param name="licenseCode">License Code</param>
        /// <param name="certificate">Certificate Code</param>
        /// <returns>ShaferErrorCodes</returns>
        public ShaferErrorCodes ImportCertificate(string licenseCode, string certificate)
        {
            int licStat = 0;

            byte[] utf8licenseString = Encoding.UTF8.GetBytes(licenseCode ?? string.Empty);
            byte[] utf8LicenseCertString = Encoding.UTF8.GetBytes(certificate ?? string.Empty);

            // Same rule as GetLicense: an empty licenseCode is sent as a null pointer and a null
            // one as an empty array.
            int success = NSLImportCertificate(licenseCode == string.Empty ? null : utf8licenseString, ref licStat, utf8LicenseCertString);
            
            success -= (int)this.m_SecurityOffset;

            return (ShaferErrorCodes)success;
        }

        /// <summary>
        /// Tests the server connection to see if Internet is available
        /// </summary>
        /// <returns>Boolean</returns>
        public bool HasInternetConnection()
        {
            int status = NSLTestConnection();
            status -= (int)this.m_SecurityOffset;
            // After the offset is removed, only a result of 0 counts as having a connection. Any
            // error code gives false.
            return status == 0;
        }

        /// <summary>
        /// Deletes the license directory
        /// </summary>
        public void Cleanup()
        {
            if (Directory.Exists(LicenseDir))
            {
                // LogDir and WorkDir both point at LicenseDir, so this recursive delete removes
                // the logs and the local license data together.
                Directory.Delete(LicenseDir, true);
            }
        }

        /// <summary>
        /// Constructs an XML string from a key value pair
        /// </summary>
        /// <param name="xmlAttributesPlus">The key value pair</param>
        /// <param name="tagName">The SHAFER XML Param Tag</param>
        /// <returns>The xml tag</returns>
        private static string ConstructXmlVariableTag(Dictionary<string, string> xmlAttributesPlus, string tagName)
        {
            var xmlDoc = new XmlDocument();
            XmlElement xmlRoot = xmlDoc.CreateElement("data");
            xmlDoc.AppendChild(xmlRoot);

            XmlElement xmlEntries = xmlDoc.CreateElement(tagName);
            xmlRoot.AppendChild(xmlEntries);

            foreach (var entry in xmlAttributesPlus)
            {
                // CreateElement sits outside the try, so an invalid key throws to the caller
                // instead of being returned as text.
                var xmlAttribute = xmlDoc.CreateElement(entry.Key);
                try
                {
                    xmlAttribute.InnerText = entry.Value;
                    xmlEntries.AppendChild(xmlAttribute);
                }
                catch (Exception e)
                {
                    return e.ToString();
                }
            }

            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Calculates the Security Offset
        /// </summary>
        /// <param name="securityRandom">Withheld number sent to shafer library to initialize the Security</param>
        /// <param name="x">X Key</param>
        /// <param name="y">Y Key</param>
        /// <param name="z">Z Key</param>
        /// <returns>The security offset to subtract from all Nalp library calls</returns>
        private static uint CalculateSecurityOffSet(uint securityRandom, uint x, uint y, uint z)
        {
            // Example: with securityRandom 7 and x, y, z of 100, 3 and 5, 7 * 3 = 21, 21 % 5 = 1,
            // so the offset is 101. The arithmetic is unchecked uint, so a large product wraps
            // instead of throwing. A z of 0 would throw DivideByZeroException, which is why the
            // caller checks the keys first.
            return (x + ((securityRandom * y) % z));
        }


        /// <summary>
        /// Gets the Description of an enumerator value
        /// </summary>
        /// <param name="value">The enumeration value</param>
        /// <returns>The description value</returns>
        private static string GetEnumDescription(ShaferErrorCodes value)
        {
            var type = typeof(ShaferErrorCodes);
            // For a value with no named member, ToString yields digits, GetField returns null and
            // the method returns null.
            FieldInfo fi = type.GetField(value.ToString());

            if (fi == null)
            {
                return null;
            }

            DescriptionAttribute[] attributes =
                (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length > 0)
            {
                return attributes[0].Description;
            }

            return value.ToString();
        }

        /// <summary>
        /// Gets the License Type value.
        /// </summary>
        /// <param name="code">The integer code, retrieved from <seealso cref="NSLGetLicenseInfo" /></param>
        /// <returns>The string value of the code.</returns>
        public static string GetLicenseType(uint code)
        {
            // Codes with no case here, such as 1 and 8, give an empty string, not "Unknown". Code
            // 9 has a case although LICTYPE has no member with that value.
            string result = string.Empty;
            uint resultNo = code;
            switch (resultNo)
            {
                case 0:
                    result = "Unknown";
                    break;
                case 2:
                    result = "Trial";
                    break;
                case 3:
                    result = "Permanent (node-locked)";
                    break;
                case 4:
                    result = "Permanent (concurrent)";
                    break;
                case 5:
                    result = "Subscription (node-locked)";
                    break;
                case 6:
                    result = "Subscription (concurrent)";
                    break;
                case 7:
                    result = "Network License";
                    break;
                case 9:
                    result = "Network License LTCO";
                    break;
            }

            return result;
        }


        /// <summary>
        /// Gets the string representation of the Activation Type.
        /// </summary>
        /// <param name="code">The Integer code retreived from <seealso cref="NSLGetLicenseInfo" /></param>
        /// <returns>The string value of the code.</returns>
        public static string GetActivationType(uint code)
        {
            // Codes above 4 give an empty string. The cases 0 to 4 match the ACTTYPE values.
            string result = string.Empty; 
            uint resultNo = code;
            switch (resultNo)
            {
                case 0:
                    result = "Unknown";
                    break;
                case 1:
                    result = "Online";
                    break;
                case 2:
                    result = "Offline";
                    break;
                case 3:
                    result = "Daemon";
                    break;
                case 4:
                    result = "Reserved";
                    break;
                default:
                    break;
            }

            return result;
        }

#region Prototypes defining the Licence Client Interface

        #region Client setup

            /// <summary>
            /// These externs are public and return raw results. A caller using them directly must
            /// subtract m_SecurityOffset itself where the wrapper methods do. Each byte[] is passed
            /// as a pointer to its data.
            /// </summary>
            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NalpLibOpen(byte[] xmlParms);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NalpLibClose();

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAClose();

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSALogin(byte[] username, byte[] nsaClientData, ref uint txnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSALogout(byte[] username, byte[] nsaClientData, ref uint txnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAFeatureStart(byte[] username, byte[] featureCode, byte[] nsaClientData, ref uint txnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAFeatureStop(byte[] username, byte[] featureCode, byte[] nsaClientData, ref uint txnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAException(byte[] username, byte[] exceptionCode, byte[] description, byte[] nsaClientData, ref uint txnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSASysInfo(byte[] username, byte[] appLanguage, byte[] version, byte[] edition, byte[] build, byte[] licenseStatus, byte[] nsaClientData, ref uint txnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAAppStart(byte[] username, byte[] nsaClientData, ref uint txnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAAppStop(byte[] username, byte[] nsaClientData, ref uint txnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLValidateLibrary(int customerID, int productID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAValidateLibrary(int customerID, int productID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAGetPrivacy();

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSASetPrivacy(short privSetting);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSASendCache(byte[] username, ref uint txnID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAGetStats(out IntPtr returnStats);

        #endregion

            #region Product Activation Functions

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetLicenseStatus(out int licenseStatus);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetLicense(byte[] licenseCode, ref int licenseStatus, byte[] regInfo);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetComputerID(out IntPtr computerID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAGetComputerID(out IntPtr computerID);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetSubExpSec(ref int expirySecs, ref int epochSecs);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetSubExpDate(out IntPtr expiryDateTime);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetTrialExpSec(ref int expirySecs, ref int epochSecs);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetTrialExpDate(out IntPtr expiryDateTime);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLHelloWorld();

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLTestConnection();

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSAHelloWorld();

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLReturnLicense(byte[] licenseCode, ref int licenseStatus);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetUDFValue(byte[] fieldname, out IntPtr fieldValue);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLPutUDFValue(byte[] fieldname, byte[] fieldValue);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLImportCertificate(byte[] licenseNumber, ref int licenseStatus, byte[] certificate);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetActivationCertReq(byte[] licenseNumber, byte[] regInfo, out IntPtr certificate);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetDeactivationCertReq(byte[] licenseNumber, out IntPtr certificate);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NalpGetErrorMsg(int errorNumber, out IntPtr errorMessage);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetVersion(out IntPtr version);

            /// <summary>
            /// Every string pointer received through an out IntPtr is released through here after
            /// it has been copied.
            /// </summary>
            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLFree(IntPtr myvar);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetLicenseInfo(out IntPtr licenseType, out IntPtr actType);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetLicenseCode(out IntPtr licenseCode);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetNumbAvailProc(ref int maxProc, ref int availProc);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLCheckinFeature(byte[] featureName, ref int featureStat, byte[] licenseNo);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLCheckoutFeature(byte[] featureName, ref int featureStat, byte[] licenseNo);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLReturnFeature(byte[] featureName, byte[] licenseNo);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetFeatureStatus(byte[] featureName, ref int featureStatus);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLGetCounter(byte[] counterName, ref UInt64 count);

            [DllImport("ShaferFilechck.dll", CallingConvention = CallingConvention.Cdecl)]
            public static extern int NSLIncrementUsage(byte[] counterName, ref UInt64 count);

#endregion

#endregion
    }
}
