using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Framework.Data;
using RallaLia.PKM.Framework.Data.DataObjects;
using RallaLia.PKM.N3DServices.Converters;
using RallaLia.PKM.N3DServices.DataObjects;
using RallaLia.PKM.N3DServices.Exceptions;
using RallaLia.PKM.N3DServices.RepresentationModel;
using RallaLia.PKM.N3DServices.RevisionHistory;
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
