/*
 * Reads an assembly's error-number prefix through reflection and returns an empty string when the
 * attribute is absent.
 */
using RallaLia.PKM.AssemblyManagement.Attributes;
using System.Reflection;

namespace RallaLia.PKM.AssemblyManagement.Utility {
    public class AttributeValuesExtractor {
        public static string GetErrorNumberPrefix(Assembly targetAssembly) {
            string strErrorNumberPrefix = string.Empty;

            object[] arrAttributes = targetAssembly.GetCustomAttributes(
                typeof(ErrorNumberPrefixAttribute), false);
            // Takes the first match; the attribute's usage forbids more than one.
            ErrorNumberPrefixAttribute attrErrorNumberPrefix = arrAttributes.Length > 0
                ? (ErrorNumberPrefixAttribute)arrAttributes.GetValue(0)
                : null;

            // A present attribute built with null yields null, not the empty string.
            if (attrErrorNumberPrefix != null) {
                strErrorNumberPrefix = attrErrorNumberPrefix.ErrorNumberPrefix;
            }

            return strErrorNumberPrefix;
        }
    }
}
