// Stand-in for Microsoft.Office.Interop.Excel. Excel can't run here: creating its Application fails as it does where
// Excel is not installed (COMException, class not registered).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        Workbooks Workbooks { get; }
        Workbook ActiveWorkbook { get; }
        void Quit();
    }

    public class ApplicationClass : Application
    {
        public ApplicationClass()
        {
            throw new COMException("Class not registered: Excel.Application", unchecked((int)0x80040154));
        }

        public Workbooks Workbooks
        {
            // Returns null, whereas Excel's Workbooks property gives the collection of open
            // workbooks.
            get { return null; }
        }

        public Workbook ActiveWorkbook
        {
            get { return null; }
        }

        public void Quit()
        {
        }
    }

    public interface Workbooks
    {
        Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad);
    }

    public interface _Workbook
    {
        string FullName { get; }
        object BuiltinDocumentProperties { get; }
        void Save();
        void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local);
    }

    public interface Workbook : _Workbook
    {
    }

    public enum XlFileFormat
    {
        xlHtml = 44
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }
}
