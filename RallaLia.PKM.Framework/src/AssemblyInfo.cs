using System;
using System.Reflection;

// Authorship
[assembly: AssemblyCompany("rallaLia")]
[assembly: AssemblyProduct("rallaLia Portable Knowledge Manager Desktop Client")]
[assembly: AssemblyCopyright("Copyright © rallaLia 2015")]
[assembly: AssemblyTrademark("rallaLia")]
[assembly: AssemblyCulture("")]

// Version
[assembly: AssemblyVersion("5.1.0.0")]
[assembly: AssemblyFileVersion("5.1.0.0")]
