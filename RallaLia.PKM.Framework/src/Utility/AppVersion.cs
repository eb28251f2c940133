using System;
using System.Reflection;

namespace RallaLia.PKM.Framework.Utility
{
  /// <summary>
  /// This class provides a consisten way to get the product's version number.
  /// </summary>
  public static class AppVersion
  {
    #region Private class members.
    /// <summary>
    /// Read once at type load; GetEntryAssembly returns null when there is no managed entry point,
    /// which makes this initializer throw.
    /// </summary>
    private static readonly Version m_Version = Assembly.GetEntryAssembly().GetName().Version;
    #endregion

    #region Class constants.
    /// <summary>
    /// For most cases the two number versioning system is sufficient. This format
    /// specifier can quickly generator a string constaining the two number version
    /// of the product in the form: 4.0
    /// </summary>
    private static readonly string MajorMinorFormat = "{0}.{1}";
    #endregion
    #region Public operations.

    /// <summary>
    /// Get the AppVersion in the form "major.minor".
    /// </summary>
    public static string MajorMinorString
    {
      // Example: version 4.0.0.3266 gives "4.0".
      get { return string.Format(MajorMinorFormat, m_Version.Major, m_Version.Minor); }
    }

    /// <summary>
    /// Get the full product's version number in the form:
    /// major.minor.build.revision
    /// </summary>
    public static string FullVersionString
    {
      // In order to maintain consistency with the publish repository this needs
      // to return a string in the format: "4.0.0.3266".
      get { return m_Version.ToString(); }
    }
    #endregion
  }
}
