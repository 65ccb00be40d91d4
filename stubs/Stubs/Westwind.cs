// Stand-in for Westwind.Wpf.Controls (West Wind's WPF localization library): the settings the program initializes at
// start. It keeps the resource manager and the assemblies it is given for resource lookups.
using System.Collections.Generic;
using System.Reflection;
using System.Resources;

namespace Westwind.Wpf.Controls
{
    public static class LocalizationSettings
    {
        private static readonly Dictionary<string, Assembly> _assemblies = new Dictionary<string, Assembly>();

        public static Assembly DefaultAssembly { get; private set; }
        public static ResourceManager DefaultResourceManager { get; private set; }

        public static void Initialize(Assembly defaultAssembly, ResourceManager defaultResourceManager)
        {
            DefaultAssembly = defaultAssembly;
            DefaultResourceManager = defaultResourceManager;
        }

        public static void AddAssembly(string assemblyName, Assembly assembly)
        {
            _assemblies[assemblyName] = assembly;
        }
    }
}
