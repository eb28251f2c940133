/*
 * Declares an assembly-level attribute that carries one ISBN text, fixed at construction because
 * the backing field is readonly; at most one is allowed per assembly.
 */
using System;

namespace RallaLia.PKM.AssemblyManagement.Attributes {
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class ProductIsbnAttribute : Attribute {

        #region - Fields.
        private readonly string m_IsbnNumber;
        #endregion



        #region - C'Tors -

        public ProductIsbnAttribute(string isbn) {
            // Kept as passed, with no format check; null is kept too.
            m_IsbnNumber = isbn;
        }
        #endregion



        #region - Public Property.

        public string IsbnText {
            get { return m_IsbnNumber; }
        }
        #endregion // end region - Public Property.

    }
}
