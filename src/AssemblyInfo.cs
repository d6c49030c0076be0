using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyTitle("Hotfix")]
[assembly: AssemblyDescription("Hotfix")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Example Studio")]
[assembly: AssemblyProduct("Hotfix")]
[assembly: AssemblyCopyright("Copyright ©  2020")]
[assembly: AssemblyFileVersion("1.0.0.0")]
