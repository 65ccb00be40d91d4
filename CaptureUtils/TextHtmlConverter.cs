using System.Net;
using System.Text;

namespace LorsaRio.CollectSearch.Utilities
{
    /// <summary>Turns plain text into HTML that shows it as it was typed.</summary>
    public class TextHtmlConverter
    {
        /// <summary>
        /// The text with its HTML characters escaped; with keepLayout, line ends become line breaks and tabs and
        /// runs of spaces keep their width.
        /// </summary>
        public string parsetext(string text, bool keepLayout)
        {
            StringBuilder html = new StringBuilder(WebUtility.HtmlEncode(text));
            if (keepLayout)
            {
                html.Replace("\r\n", "<br>").Replace("\n", "<br>").Replace("\r", "<br>");
                html.Replace("\t", "&nbsp;&nbsp;&nbsp;&nbsp;").Replace("  ", " &nbsp;");
            }
            return html.ToString();
        }
    }
}
