/*
 * Maps a record-type string to the path of an icon file in the Resource folder under the start
 * path held in the application's properties. Matching is exact and case-sensitive; an empty value
 * or an unknown type gives null.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace CollectSearch.GUI.Converters
{
    public class RecordTypeToIconConverter : IValueConverter
    {
        public object Convert(object value,
           Type targetType,
           object parameter,
           System.Globalization.CultureInfo culture)
        {
            // If the property is missing or not a string, StartupPath is null and the
            // concatenations below treat it as empty, giving a path that begins with "\Resource".
            string StartupPath = Application.Current.Properties["CYBERKEEPER_START_PATH"] as string;
            string strValue = System.Convert.ToString(value);

            if (String.IsNullOrEmpty(strValue))
                return null;


            if (strValue == "Web Page" || strValue == "Web Image")
            {
                return StartupPath + "\\Resource\\.htm.png";
            }
            if (strValue == "HyperLink")
            {
                 return StartupPath + "\\Resource\\.url.png";
            }
            if (strValue == "Citation")
            {
                 return StartupPath + "\\Resource\\.txt.png";
            }
            if (strValue == "Document")
            {
                 return StartupPath + "\\Resource\\.file.png";
            }
            // Example: "Email" and "Web Mail" both return StartupPath + "\Resource\.eml.png".
            if (strValue == "Email" || strValue == "Web Mail")
            {
                 return StartupPath + "\\Resource\\.eml.png";
            }
            if (strValue == "Media")
            {
                 return StartupPath + "\\Resource\\.wmv.png";
            }
            if (strValue == "Picture")
            {
                 return StartupPath + "\\Resource\\.jpg.png";
            }
            if (strValue == "Note")
            {
                 return StartupPath + "\\Resource\\text.png";
            }
            if (strValue == "Web Video")
            {
                return StartupPath + "\\Resource\\videoLink.png";
            }

            return null;
        }

        public object
        ConvertBack(
           object value,
           Type targetType,
           object parameter,
           System.Globalization.CultureInfo culture)
        {
            // Always returns null; there is no reverse mapping from an icon path back to a type.
            return null;
        }
    }
}
