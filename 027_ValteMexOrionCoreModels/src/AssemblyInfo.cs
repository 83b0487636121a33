using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("ValteMex.Orion.Core.Models")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("ValteMex")]
[assembly: AssemblyProduct("ValteMex.Orion.Core.Models")]
[assembly: AssemblyCopyright("Copyright ©  2010")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("2011.2.21.23")]
[assembly: AssemblyFileVersion("1.0.0.0")]
