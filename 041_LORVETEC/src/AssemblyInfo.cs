using System.Reflection;
using System.Runtime.CompilerServices;

[assembly:AssemblyTitle("TcGpcNavLimitsProcessor")]
[assembly:AssemblyDescription("")]
[assembly:AssemblyConfiguration("")]
[assembly:AssemblyCompany("")]
[assembly:AssemblyProduct("TcGpcNavLimitsProcessor")]
[assembly:AssemblyCopyright("Copyright © Example Developers 2009")]
[assembly:AssemblyTrademark("")]
[assembly:AssemblyCulture("")]

[assembly:AssemblyVersion("2.0.0.0")]
