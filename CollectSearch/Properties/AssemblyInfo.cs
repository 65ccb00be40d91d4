using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("CollectSearch")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyCompany("CollectSearch")]
[assembly: AssemblyProduct("CollectSearch")]
[assembly: AssemblyCopyright("")]
[assembly: ComVisible(false)]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("CollectSearch.Tests")]
[assembly: AssemblyVersion("2.1.1.1")]
[assembly: AssemblyFileVersion("2.1.1.1")]
[assembly: log4net.Config.XmlConfigurator(Watch = true)]
