// The controllers name the outcome of a licence server command ALCErrorCode; it is the server
// channel's own LicenseServerErrorCodes (members E_OKAY and E_TESTERROR there).
global using ALCErrorCode = RallaLia.PKM.Licensing.LicenseServerErrorCodes;
