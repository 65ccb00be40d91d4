/*
 * A log4net pattern converter that writes a base folder for log paths. It writes the special
 * folder named by the converter's Option, then the executing assembly's company and product names,
 * each followed by a backslash.
 */
using System;
using System.IO;
using log4net.Util;
using System.Reflection;
namespace CollectSearch.Utils
{
    public class SpecialFolderPatternConverter : PatternConverter
    {
        protected override void Convert(TextWriter writer, object state)
        {
            Environment.SpecialFolder folder =
                (Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), Option, true);
            AssemblyCompanyAttribute companyAttr =
            ((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(
             Assembly.GetExecutingAssembly(), typeof(AssemblyCompanyAttribute)));
            AssemblyProductAttribute productAttr =
            ((AssemblyProductAttribute)Attribute.GetCustomAttribute(
             Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute)));
            writer.Write(Environment.GetFolderPath(folder) + @"\" + companyAttr.Company + @"\" + productAttr.Product + @"\");
        }
    }
}
