/*
 * WPF binding converters for record lists. One turns a numeric rating into the path of a flag
 * image under the application's start folder. The other tells whether a file extension is one of a
 * fixed set of document types. Both are one-way, since ConvertBack returns null.
 */
using System;
using System.Windows.Data;
using CollectSearch.Utils;

namespace CollectSearch.GUI.Converters
{
    public class RecordRatingToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,System.Globalization.CultureInfo culture)
        {
            // The start folder is read from application-wide properties under the
            // CYBERKEEPER_START_PATH key; if the key is absent, the returned path begins with the
            // backslash.
            string startPath = System.Windows.Application.Current.Properties["CYBERKEEPER_START_PATH"] as string;

            string stringValue = System.Convert.ToString(value);
            if (string.IsNullOrEmpty(stringValue))
            {
                return startPath + "\\Resource\\noflag.gif";
            }

            int intValue = 0;
            // Empty or non-numeric values fall back to the no-flag image, as does 0; for example
            // "3" parses to 3 and yields yellowflag.png.
            if (!int.TryParse(stringValue, out intValue))
            {
                return startPath + "\\Resource\\noflag.gif";
            }

            if (intValue == 0)
            {
                return startPath + "\\Resource\\noflag.gif";
            }
            else if(intValue == 1)
            {
                return startPath + "\\Resource\\greenflag.png";
            }
            else if (intValue == 2)
            {
                return startPath + "\\Resource\\blueflag.png";
            }
            else if (intValue == 3)
            {
                return startPath + "\\Resource\\yellowflag.png";
            }
            else if (intValue == 4)
            {
                return startPath + "\\Resource\\redflag.png";
            }
            else
            {
                // Ratings outside 0 to 4, such as 5 or -1, give no image path at all.
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class DocumentDisplayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string stringValue = System.Convert.ToString(value);
            if (string.IsNullOrEmpty(stringValue))
            {
                return false;
            }

            // The comparison is exact and case-sensitive, so ".PDF", or "pdf" without the dot,
            // returns false.
            if (stringValue == ".pdf" || stringValue == ".txt" || stringValue == ".htm" || stringValue == ".html" || stringValue == ".doc" || stringValue == ".docx" || stringValue == ".ppt" || stringValue == ".pptx" || stringValue == ".xls" || stringValue == ".xlsx")
            {
                return true;
            }
            else
            {
                return false;
            }          
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
