using System;

namespace CollectSearch.Utils
{
    public static class CultureHelper
    {
        private static readonly string[] _implementedCultures = { "en-US", "zh-CN" };

        /// <summary>
        /// Returns the implemented culture for cultureName: the same one, else one of the same language, else en-US.
        /// </summary>
        public static string GetImplementedCulture(string cultureName)
        {
            foreach (string culture in _implementedCultures)
            {
                if (string.Equals(culture, cultureName, StringComparison.OrdinalIgnoreCase))
                {
                    return culture;
                }
            }
            foreach (string culture in _implementedCultures)
            {
                if (cultureName.StartsWith(culture.Substring(0, 2), StringComparison.OrdinalIgnoreCase))
                {
                    return culture;
                }
            }
            return _implementedCultures[0];
        }
    }
}
