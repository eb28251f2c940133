/*
 * Declares an assembly-level attribute that holds one error-number prefix string, set by the
 * constructor and exposed read-only; its usage allows at most one per assembly.
 */
using System;

namespace RallaLia.PKM.AssemblyManagement.Attributes {
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class ErrorNumberPrefixAttribute : Attribute {

        #region fields & const

        private string m_ErrorNumberPrefix = string.Empty;

        #endregion


        #region C'Tors
        public ErrorNumberPrefixAttribute(string errorNumberPrefix) {

            // Stored as given, so a null argument replaces the empty default.
            this.m_ErrorNumberPrefix = errorNumberPrefix;

        }
        #endregion //end region - C'Tors

        #region public property

        public string ErrorNumberPrefix {
            get { return this.m_ErrorNumberPrefix; }
        }

        #endregion
    }
}
