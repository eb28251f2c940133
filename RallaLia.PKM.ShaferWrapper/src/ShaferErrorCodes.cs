/*
 * Names the integer result codes of the Shafer licensing layer, with zero for success and every
 * failure as a negative number. Each member has a System.ComponentModel.Description attribute
 * holding display text, which can be read off the member's field by reflection. The underlying
 * type is int and every value is set explicitly, so an int can be cast straight to
 * ShaferErrorCodes. A value with no member, such as -2 or -1064, still casts but has no name and
 * no description.
 */
namespace RallaLia.PKM.ShaferWrapper {
    /// <summary>
    /// Every member has an explicit value, so reordering or inserting members never shifts the
    /// others. Changing a number changes which integer maps to that name. There is no Flags
    /// attribute, so codes are single values and are never combined.
    /// </summary>
    public enum ShaferErrorCodes {
        /// <summary>
        /// FC_OK is the only zero and the only non-negative member, so any negative value means
        /// failure. default(ShaferErrorCodes), including an unassigned field of this type, equals
        /// FC_OK.
        /// </summary>
        [System.ComponentModel.Description("OK")]
        FC_OK = 0,
        /// <summary>
        /// -1 and -4 sit apart from the block that starts at -1000. -2 and -3 have no member, so
        /// for (ShaferErrorCodes)(-2) ToString gives "-2" and Enum.IsDefined returns false.
        /// </summary>
        [System.ComponentModel.Description("Filchck is not valid for this application")]
        FC_NOTVALID = -1,
        [System.ComponentModel.Description("License not activated")]
        FC_NOTACTIVATED = -4,
        /// <summary>
        /// From here the values step down by one from -1000 to -1101, skipping only -1064, so a
        /// member's offset from -1000 gives its place in the run: FC_INVALID_PARAM at -1012 is the
        /// thirteenth entry.
        /// </summary>
        [System.ComponentModel.Description("Filechk DLL not properly customized")]
        FC_DLL_NOT_CUSTOMIZED = -1000,
        [System.ComponentModel.Description("Memory error")]
        FC_MEMORY_ERROR = -1001,
        [System.ComponentModel.Description("Socket error")]
        FC_SOCKET_ERROR = -1002,
        [System.ComponentModel.Description("Raw socket write failed")]
        FC_RAW_SOCKWRITE_FAILED = -1003,
        [System.ComponentModel.Description("Raw socket read failed")]
        FC_RAW_SOCKREAD_FAILED = -1004,
        [System.ComponentModel.Description("Socket write failed")]
        FC_SOCKWRITE_FAILED = -1005,
        [System.ComponentModel.Description("Socket read failed")]
        FC_SOCKREAD_FAILED = -1006,
        [System.ComponentModel.Description("HB start failed")]
        FC_HBSTART_FAILED = -1007,
        [System.ComponentModel.Description("HB period failed")]
        FC_HBPERIOD_INVALID = -1008,
        [System.ComponentModel.Description("HB thread failed")]
        FC_HBTHREAD_FAILED = -1009,
        [System.ComponentModel.Description("HB missed")]
        FC_HB_MISSED = -1010,
        [System.ComponentModel.Description("Thread creation error")]
        FC_THREAD_CREATION = -1011,
        [System.ComponentModel.Description("Invalid parameter")]
        FC_INVALID_PARAM = -1012,
        [System.ComponentModel.Description("XATTR write fail")]
        FC_XATTR_WRITEFAIL = -1013,
        [System.ComponentModel.Description("XATTR read fail")]
        FC_XATTR_READFAIL = -1014,
        [System.ComponentModel.Description("XML read error")]
        FC_XMLREAD_ERROR = -1015,
        [System.ComponentModel.Description("XML write error")]
        FC_XMLWRITE_ERROR = -1016,
        [System.ComponentModel.Description("Template error")]
        FC_TEMPLATE_ERROR = -1017,
        [System.ComponentModel.Description("XML name invalid")]
        FC_XMLNAME_INVALID = -1018,
        [System.ComponentModel.Description("XML type invalid")]
        FC_XMLTYPE_INVALID = -1019,
        [System.ComponentModel.Description("Hostname error")]
        FC_HOSTNAME_ERR = -1020,
        [System.ComponentModel.Description("Daemon return error")]
        FC_DAEMON_RETERR = -1021,
        [System.ComponentModel.Description("Lib unstamped")]
        FC_LIB_UNSTAMPED = -1022,
        [System.ComponentModel.Description("Soap failure")]
        FC_SOAP_FAILURE = -1023,
        [System.ComponentModel.Description("InstID not set")]
        FC_INSTID_NOTSET = -1024,
        [System.ComponentModel.Description("Function disallowed")]
        FC_FUNCTION_DISALLOWED = -1025,
        /// <summary>
        /// FC_USER_CHANGING_DATE (-1026), FC_COMPUTER_BACKDATED (-1030) and FC_INVALID_SYSDATE
        /// (-1031) are separate, non-adjacent values with no grouping range or flag, so a test for
        /// date-related failures has to list each one.
        /// </summary>
        [System.ComponentModel.Description("User changing date")]
        FC_USER_CHANGING_DATE = -1026,
        [System.ComponentModel.Description("Invalid function")]
        FC_INVALID_FUNCTION = -1027,
        [System.ComponentModel.Description("Counter negative")]
        FC_COUNTER_NEGATIVE = -1028,
        [System.ComponentModel.Description("Uses exhausted")]
        FC_USES_EXHAUSTED = -1029,
        [System.ComponentModel.Description("Computer backdated")]
        FC_COMPUTER_BACKDATED = -1030,
        [System.ComponentModel.Description("Invalid system date")]
        FC_INVALID_SYSDATE = -1031,
        [System.ComponentModel.Description("Wrong license number")]
        FC_WRONG_LICNO = -1032,
        [System.ComponentModel.Description("Invalid ComputerID")]
        FC_INVALID_COMPID = -1033,
        [System.ComponentModel.Description("Invalid server data")]
        FC_INVALID_SERVERDATA = -1034,
        [System.ComponentModel.Description("Incomplete server data")]
        FC_INCOMPLETE_SERVERDATA = -1035,
        [System.ComponentModel.Description("Checksum failure")]
        FC_CHECKSUM_FAILURE = -1036,
        [System.ComponentModel.Description("Bad unlock code")]
        FC_BAD_UNLOCK = -1037,
        [System.ComponentModel.Description("Unknown license status")]
        FC_UNKNOWN_LICSTATUS = -1038,
        [System.ComponentModel.Description("REM code error")]
        FC_REMCODE_ERROR = -1039,
        [System.ComponentModel.Description("Missing parameter")]
        FC_MISSING_PARAM = -1040,
        [System.ComponentModel.Description("Invalid installation ID")]
        FC_INVALID_INSTID = -1041,
        [System.ComponentModel.Description("Invalid license number")]
        FC_INVALID_LICNO = -1042,
        [System.ComponentModel.Description("Used license number")]
        FC_USED_LICNO = -1043,
        [System.ComponentModel.Description("No net connect")]
        FC_NO_NETCONNECT = -1044,
        [System.ComponentModel.Description("Problem net connect")]
        FC_PROBLEM_NETCONNECT = -1045,
        [System.ComponentModel.Description("No website")]
        FC_NO_WEBSITE = -1046,
        [System.ComponentModel.Description("Returned license number")]
        FC_RETURNED_LICNO = -1047,
        [System.ComponentModel.Description("Daemon no connect")]
        FC_DAEMON_NOCONNECT = -1048,
        [System.ComponentModel.Description("Daemon no respond")]
        FC_DAEMON_NORESPOND = -1049,
        [System.ComponentModel.Description("Unknown error")]
        FC_UNKNOWN_ERROR = -1050,
        [System.ComponentModel.Description("Lib corrupt")]
        FC_LIB_CORRUPT = -1051,
        [System.ComponentModel.Description("Syntax error")]
        FC_SYNTAX_ERROR = -1052,
        [System.ComponentModel.Description("Missing license number")]
        FC_MISSING_LICNO = -1053,
        [System.ComponentModel.Description("User aborted")]
        FC_USER_ABORTED = -1054,
        [System.ComponentModel.Description("Invalid certificate")]
        FC_INVALID_CERT = -1055,
        [System.ComponentModel.Description("Daemon no read")]
        FC_DAEMON_NOREAD = -1056,
        [System.ComponentModel.Description("Daemon no write")]
        FC_DAEMON_NOWRITE = -1057,
        [System.ComponentModel.Description("XMLLIB error")]
        FC_XMLLIB_ERROR = -1058,
        [System.ComponentModel.Description("Incomplete XML")]
        FC_INCOMPLETE_XML = -1059,
        [System.ComponentModel.Description("XML invalid date")]
        FC_XML_INVALID_DATE = -1060,
        /// <summary>
        /// Despite its description, FC_LIC_ACTIVATED is -1061, a negative code, so a comparison
        /// against FC_OK treats it as a failure like any other member here.
        /// </summary>
        [System.ComponentModel.Description("License activated")]
        FC_LIC_ACTIVATED = -1061,
        [System.ComponentModel.Description("Product unauthorised")]
        FC_PROD_UNAUTH = -1062,
        /// <summary>
        /// No member has -1064, between FC_CACHEDIR_ERROR (-1063) and FC_CACHEFILE_ACCESS (-1065).
        /// Casting -1064 gives an unnamed value whose ToString is "-1064" and which has no
        /// Description to read.
        /// </summary>
        [System.ComponentModel.Description("Cache directory error")]
        FC_CACHEDIR_ERROR = -1063,
        /// <summary>
        /// FC_CACHEFILE_ACCESS through FC_CACHEFILE_UNLOCK form a gapless run from -1065 to -1073,
        /// but FC_CACHEFILE_HEADER sits apart at -1084, so a range test over -1065 to -1073 would
        /// miss it.
        /// </summary>
        [System.ComponentModel.Description("Cache file access")]
        FC_CACHEFILE_ACCESS = -1065,
        [System.ComponentModel.Description("Cache file error")]
        FC_CACHEFILE_ERROR = -1066,
        [System.ComponentModel.Description("Cache file write")]
        FC_CACHEFILE_WRITE = -1067,
        [System.ComponentModel.Description("Cache file read")]
        FC_CACHEFILE_READ = -1068,
        [System.ComponentModel.Description("Cache file open")]
        FC_CACHEFILE_OPEN = -1069,
        [System.ComponentModel.Description("Cache file seek")]
        FC_CACHEFILE_SEEK = -1070,
        [System.ComponentModel.Description("Cache file truncate")]
        FC_CACHEFILE_TRUNC = -1071,
        [System.ComponentModel.Description("Cache file lock")]
        FC_CACHEFILE_LOCK = -1072,
        [System.ComponentModel.Description("Cache file unlock")]
        FC_CACHEFILE_UNLOCK = -1073,
        [System.ComponentModel.Description("Already init")]
        FC_ALREADY_INIT = -1074,
        [System.ComponentModel.Description("Bad XML")]
        FC_BAD_XML = -1075,
        /// <summary>
        /// FC_NSA_NOTINIT (-1076), FC_SHAFER_NOTINIT (-1086) and FC_NSL_NOTINIT (-1093) all
        /// describe a not-initialised state yet are distinct values, so a check for that condition
        /// must compare against all three.
        /// </summary>
        [System.ComponentModel.Description("NSA not initialised")]
        FC_NSA_NOTINIT = -1076,
        [System.ComponentModel.Description("Thread job failed")]
        FC_THREADJOB_FAILED = -1077,
        [System.ComponentModel.Description("Country code error")]
        FC_COUNTRYCODE_ERR = -1078,
        [System.ComponentModel.Description("Privacy not set")]
        FC_PRIVACY_NOTSET = -1079,
        [System.ComponentModel.Description("Privacy opt out")]
        FC_PRIVACY_OPTOUT = -1080,
        [System.ComponentModel.Description("Logging error")]
        FC_LOGGING_ERROR = -1081,
        [System.ComponentModel.Description("Missing location")]
        FC_MISSING_LOCATION = -1082,
        [System.ComponentModel.Description("File directory error")]
        FC_FILEDIR_ERROR = -1083,
        [System.ComponentModel.Description("Cache file header")]
        FC_CACHEFILE_HEADER = -1084,
        [System.ComponentModel.Description("No active library")]
        FC_NOACTIVE_LIB = -1085,
        [System.ComponentModel.Description("Shafer no initialised")]
        FC_SHAFER_NOTINIT = -1086,
        [System.ComponentModel.Description("Bad file name")]
        FC_BAD_FILENAME = -1087,
        [System.ComponentModel.Description("License file missing")]
        FC_LICFILE_MISSING = -1088,
        [System.ComponentModel.Description("License file corrupt")]
        FC_LICFILE_CORRUPT = -1089,
        [System.ComponentModel.Description("License file write")]
        FC_LICFILE_WRITE = -1090,
        [System.ComponentModel.Description("License XML invalid")]
        FC_LICXML_INVALID = -1091,
        [System.ComponentModel.Description("License corrupt")]
        FC_LICENSE_CORRUPT = -1092,
        /// <summary>
        /// The FC_NSL_ prefix covers two separate runs, -1093 to -1101 here and -4201 to -4213
        /// below, so the prefix alone does not mark one numeric range.
        /// </summary>
        [System.ComponentModel.Description("Not initialised")]
        FC_NSL_NOTINIT = -1093,
        [System.ComponentModel.Description("No license")]
        FC_NSL_NOLICENSE = -1094,
        [System.ComponentModel.Description("Bad license")]
        FC_NSL_BADLICENSE = -1095,
        [System.ComponentModel.Description("Feature name not found")]
        FC_NSL_FEATNAME_NOTFOUND = -1096,
        [System.ComponentModel.Description("Features not found")]
        FC_NSL_FEATURES_NOTFOUND = -1097,
        [System.ComponentModel.Description("Feature status invalid")]
        FC_NSL_FEATSTAT_INVALID = -1098,
        [System.ComponentModel.Description("Feature cont invalid")]
        FC_NSL_FEATCONT_INVALID = -1099,
        [System.ComponentModel.Description("License expired")]
        FC_NSL_LICENSE_EXPIRED = -1100,
        [System.ComponentModel.Description("License back time")]
        FC_NSL_LICENSE_BACKTIME = -1101,
        /// <summary>
        /// -2016 stands alone between the -1000 block and the -4200 block, so mapping codes to
        /// groups by range needs a separate case for it.
        /// </summary>
        [System.ComponentModel.Description("Invalid offline activation/deactivation certificate")]
        FC_INVALID_OFFLINE_KEY = -2016,
        /// <summary>
        /// The values -4201 to -4213 run without gaps, and -4200 has no member.
        /// </summary>
        [System.ComponentModel.Description("Invalid data")]
        FC_NSL_INVALID_DATA = -4201,
        [System.ComponentModel.Description("Invalid computer ID1")]
        FC_NSL_INVALID_CID1 = -4202,
        [System.ComponentModel.Description("Invalid computer ID2")]
        FC_NSL_INVALID_CID2 = -4203,
        [System.ComponentModel.Description("Invalid product ID")]
        FC_NSL_INVALID_PRODUCTID = -4204,
        [System.ComponentModel.Description("Invalid customer ID")]
        FC_NSL_INVALID_CUSTOMERID = -4205,
        [System.ComponentModel.Description("Invalid username")]
        FC_NSL_INVALID_USERNAME = -4206,
        [System.ComponentModel.Description("Invalid date")]
        FC_NSL_INVALID_DATE = -4207,
        [System.ComponentModel.Description("DB error")]
        FC_NSL_DB_ERROR = -4208,
        [System.ComponentModel.Description("Cannot get IPAddress")]
        FC_NSL_NO_IPADDRESS = -4209,
        [System.ComponentModel.Description("Invalid CustomerID or ProductID")]
        FC_NSL_INVALID_CIDPID = -4210,
        [System.ComponentModel.Description("Default lease period not set in product")]
        FC_NSL_DEFAULT_LEASE_NOT_SET = -4211,
        [System.ComponentModel.Description("Invalid license code")]
        FC_NSL_LICENSECODE_INVALID = -4212,
        /// <summary>
        /// At -4213 this is the lowest value in the enum, and as the last member it has no trailing
        /// comma, so a member added after it needs one here.
        /// </summary>
        [System.ComponentModel.Description("Invalid client date")]
        FC_NSL_CLIENTDATE_INVALID = -4213
    }
}
