using System;
using System.Runtime.Serialization;

namespace RallaLia.PKM.Framework.FileManagement
{
    /// <summary>
    /// Simplifies type deserialization of types that are part of the same general object
    /// model but are declared in different assemblies.
    /// </summary>
    public class BinaryCOMBinder : SerializationBinder
    {
        #region Methods

        /// <summary>
        /// Binds a type to a type name.
        /// </summary>
        /// <param name="assemblyName">The name of the assembly.</param>
        /// <param name="typeName">The type name.</param>
        /// <returns>
        /// A <see cref="T:System.Type"/> value indicating that
        /// the current SerializationBinder has bound a 
        /// type to a type name.
        /// </returns>
        public override Type BindToType( string assemblyName, string typeName )
        {
            // The assembly name is ignored, so a type declared in another assembly binds by its
            // type name alone. Type.GetType finds a type without an assembly-qualified name only
            // in the calling assembly or the core library. Otherwise it returns null, which leaves
            // resolution to the formatter's default binding.
            return Type.GetType( typeName );
        }

        #endregion
    }
}
