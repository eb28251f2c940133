/*
 * Contract exposing the license type and code, plus an invalid-license error event.
 */
using System;

namespace RallaLia.PKM.Licensing
{
    public interface ILicensingController
    {
        event EventHandler InvalidLicenseError;

        LicenseStatus LicenseType { get; }
        string CurrentLicense { get; }
    }
}
