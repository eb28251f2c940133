using System;
using System.Reflection;
using System.Runtime.InteropServices;

using RallaLia.PKM.AssemblyManagement.Attributes;

// Authorship
[assembly: AssemblyTitle("rallaLia Portable Knowledge Manager Producer")]
[assembly: AssemblyCompany("rallaLia")]
[assembly: AssemblyProduct("rallaLia Portable Knowledge Manager Producer")]
[assembly: AssemblyCopyright("Copyright © rallaLia 2015")]
[assembly: AssemblyTrademark("rallaLia")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]

// Producer.ApplicationGuid reads this; AboutScreen shows the ISBN.
[assembly: Guid("5f0c6a3e-8d2b-4c71-9a4e-2b7d1e6f9c30")]
[assembly: ProductIsbn("000-0-00000-000-0")]

// Version
[assembly: AssemblyVersion("5.1.0.0")]
[assembly: AssemblyFileVersion("5.1.0.0")]
