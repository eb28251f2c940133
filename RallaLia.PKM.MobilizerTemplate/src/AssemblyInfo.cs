using System;
using System.Reflection;
using System.Resources;

//
// 通用程序集属性。
//
[assembly: AssemblyTitle("Mobilizer template")]
[assembly: AssemblyDescription("Mobilizer template for defining the look and feel of the Mobilizer window.")]
[assembly: AssemblyCompany("Example Software Co., Ltd.")]
[assembly: AssemblyProduct("PKM system")]
[assembly: AssemblyCopyright("Copyright © Example Software Co., Ltd.")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

//
// 程序集的版本信息由下面四个值组成:
//
//    主版本
//    次版本
//    内部版本号
//    修订号
//

[assembly: AssemblyVersion("5.1.0.0")]
[assembly: AssemblyFileVersion("5.1.0.0")]

[assembly: AssemblyMetadata("VersionTime", "2012-03-08 19:28:37")]
[assembly: AssemblyMetadata("Component", "Mobilizer template")]
[assembly: AssemblyMetadata("Version", "5.1.0.0")]
