/*
 * Declares an assembly-level attribute that holds one creator string, set by the constructor and
 * exposed read-only; at most one may be applied per assembly.
 */
using System;

namespace RallaLia.PKM.AssemblyManagement.Attributes {
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class ExecutableCreatorAttribute : Attribute {

        #region fields & const

        private string m_Creator = string.Empty;

        #endregion



        #region C'Tors
        public ExecutableCreatorAttribute(string creator) {

            // A null argument overwrites the empty default.
            this.m_Creator = creator;

        }
        #endregion //end region - C'Tors

        #region public property

        public string Creator {
            get { return this.m_Creator; }
        }

        #endregion

    }
}
