// Stand-in for Office's creation of ActiveX controls by ProgId. There is no COM registry here: the
// control is the class, among the loaded assemblies and those in the program's folder, whose ProgId
// attribute (or full name) is the one asked for, as the COM registration of that class would give.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public static class OleControls
    {
        public static object Create(string progId)
        {
            Type type = Find(progId);
            if (type == null)
            {
                throw new COMException("Class not registered: " + progId);
            }
            return Activator.CreateInstance(type);
        }

        private static Type Find(string progId)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = Find(assembly, progId);
                if (type != null) return type;
            }
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(file);
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                Type type = Find(assembly, progId);
                if (type != null) return type;
            }
            return null;
        }

        private static Type Find(Assembly assembly, string progId)
        {
            Type[] types;
            try
            {
                types = assembly.GetExportedTypes();
            }
            catch (Exception)
            {
                return null;
            }
            foreach (Type type in types)
            {
                ProgIdAttribute attribute = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
                if ((attribute != null && attribute.Value == progId) || type.FullName == progId)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
