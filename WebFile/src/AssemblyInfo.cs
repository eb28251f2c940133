using System.Reflection;

[assembly: AssemblyTrademark("")]
[assembly: AssemblyTitle("WebFile")]
[assembly: AssemblyProduct("WebFile")]
[assembly: AssemblyFileVersion("5.3.0.0")]
[assembly: AssemblyVersion("5.3.0.0")]
[assembly: AssemblyDescription("")]
