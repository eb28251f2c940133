using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.SCORM.Resources;

namespace RallaLia.PKM.SCORM
{
    /// <summary>
    /// Enumerates identifiers for supported content package versions.
    /// </summary>
    public enum PackageVersion
    {
        /// <summary>
        /// SCORM 1.2.
        /// </summary>
        SCORM1_2 = 0,

        /// <summary>
        /// SCORM 2004.
        /// </summary>
        SCORM2004
    }
}
