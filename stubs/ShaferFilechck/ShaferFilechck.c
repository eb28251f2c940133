/* Stand-in for ShaferFilechck.dll, the licence library that RallaLia.PKM.ShaferWrapper calls
 * through P/Invoke. It holds no licence and reaches no server: the library opens, the licence status
 * it reports is "not found", and every activation, certificate import or return fails. Only the
 * functions the wrapper reaches are here. Built by RallaLia.PKM.ShaferWrapper's project into bin/ as libShaferFilechck.so. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define FC_OK 0
#define FC_NOTACTIVATED -4
#define FC_FUNCTION_DISALLOWED -1025
#define FC_NO_NETCONNECT -1044
#define FC_MISSING_LICNO -1053
#define FC_INVALID_CERT -1055
#define PROD_PRODFEATNOTFOUND -4

static char *copy(const char *text)
{
    char *result = malloc(strlen(text) + 1);
    if (result) strcpy(result, text);
    return result;
}

int NalpLibOpen(const char *xmlParms) { return FC_OK; }
int NalpLibClose(void) { return FC_OK; }
int NSLValidateLibrary(int customerID, int productID) { return FC_OK; }

int NSLGetComputerID(char **computerID)
{
    char host[256] = "";
    gethostname(host, sizeof host - 1);
    *computerID = copy(host);
    return FC_OK;
}

int NSLGetLicenseStatus(int *licenseStatus)
{
    *licenseStatus = PROD_PRODFEATNOTFOUND;
    return FC_OK;
}

int NSLGetLicense(const char *licenseCode, int *licenseStatus, const char *regInfo)
{
    *licenseStatus = PROD_PRODFEATNOTFOUND;
    return FC_NO_NETCONNECT;
}

int NSLReturnLicense(const char *licenseCode, int *licenseStatus) { return FC_NO_NETCONNECT; }

int NSLGetLicenseCode(char **licenseCode)
{
    *licenseCode = NULL;
    return FC_MISSING_LICNO;
}

int NSLGetTrialExpSec(int *expirySecs, int *epochSecs)
{
    *expirySecs = 0;
    return FC_NOTACTIVATED;
}

int NSLGetSubExpSec(int *expirySecs, int *epochSecs)
{
    *expirySecs = 0;
    return FC_NOTACTIVATED;
}

int NSLGetActivationCertReq(const char *licenseNumber, const char *regInfo, char **certificate)
{
    *certificate = NULL;
    return FC_FUNCTION_DISALLOWED;
}

int NSLGetDeactivationCertReq(const char *licenseNumber, char **certificate)
{
    *certificate = NULL;
    return FC_FUNCTION_DISALLOWED;
}

int NSLImportCertificate(const char *licenseNumber, int *licenseStatus, const char *certificate)
{
    return FC_INVALID_CERT;
}

int NSLTestConnection(void) { return FC_NO_NETCONNECT; }

int NalpGetErrorMsg(int errorNumber, char **errorMessage)
{
    char text[64];
    snprintf(text, sizeof text, "Licence library error %d", errorNumber);
    *errorMessage = copy(text);
    return FC_OK;
}

int NSLFree(void *memory)
{
    free(memory);
    return FC_OK;
}
