/*
 * Returns the running Excel's version string, read again on every access.
 */
using ExcelDna.Integration;
using Excel = Microsoft.Office.Interop.Excel;

namespace CYBERO
{
    public class loginForm
    {
        public static string excelVersion => ((Excel.Application)ExcelDnaUtil.Application).Version;
    }
}
