/*
 * Excel worksheet functions that each turn their arguments into an API route and pass it to Fetch.
 * Fetch downloads the rows while Excel waits and returns their count, or a message string, as the
 * formula's value. It then queues a macro that builds a TEPrint, which writes the rows from the
 * cell named by the reference argument. Before queuing, Fetch stores the Excel application and the
 * caller's worksheet on TERibbon, and the macro sets helperClass.fromHistorical just before
 * printing, so these shared statics describe the formula whose macro ran last.
 */
using ExcelDna.Integration;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Net;
using Excel = Microsoft.Office.Interop.Excel;

namespace CYBERO
{
    /// <summary>The TE formulas that the dialogs write. Each fetches its rows and has TEPrint write them from the cell its reference names.</summary>
    public class TEFunctions
    {
        public static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>=TEMrktsHist(type, symbols, columns, d1, d2[, ""], cell): type historical (markets), fred or eurostat.</summary>
        [ExcelFunction]
        public static object TEMrktsHist(string type, string symbols, string columns, string d1, string d2,
            [ExcelArgument(AllowReference = true)] object arg6, [ExcelArgument(AllowReference = true)] object arg7)
        {
            // The reference is the last argument: a seven-argument call puts it in arg7, while a
            // six-argument call leaves arg7 without an ExcelReference, so arg6 is used instead.
            object cell = arg7 as ExcelReference ?? arg6;
            switch (type)
            {
                case "historical":
                    return Fetch("markets/historical/" + symbols, columns, cell, d1, d2);
                case "fred":
                    // With both dates empty, fred asks for the symbol's snapshot; any date
                    // switches to the historical route.
                    return string.IsNullOrEmpty(d1) && string.IsNullOrEmpty(d2)
                        ? Fetch("fred/snapshot/symbol/" + symbols, columns, cell)
                        : Fetch("fred/historical/" + symbols, columns, cell, d1, d2);
                case "eurostat":
                    return Fetch("eurostat/historical/" + symbols, columns, cell, d1, d2);
                default:
                    // An unknown type makes no request and shows this text as the cell's value.
                    return "Unknown type " + type;
            }
        }

        [ExcelFunction]
        public static object TEMrktsIntraday(string type, string symbols, string columns, string d1, string d2,
            [ExcelArgument(AllowReference = true)] object cell)
        {
            return Fetch("markets/intraday/" + symbols, columns, cell, d1, d2);
        }

        /// <summary>=TEMarketsSnapshot(symbols, columns, type, "", "", cell) for markets;
        /// =TEMarketsSnapshot(source, symbol or country, columns, type, category[, ""], cell) for eurostat, wb and comtrade.</summary>
        [ExcelFunction]
        public static object TEMarketsSnapshot(string arg1, string arg2, string arg3, string arg4, string arg5,
            [ExcelArgument(AllowReference = true)] object arg6, [ExcelArgument(AllowReference = true)] object arg7)
        {
            object cell = arg7 as ExcelReference ?? arg6;
            // Only eurostat, wb and comtrade select a source; any other first argument is taken as
            // the market symbols, with the columns in arg2, as in the markets form of the summary.
            switch (arg1)
            {
                case "eurostat":
                    return Fetch("eurostat/symbol/" + arg2, arg3, cell);
                case "wb":
                    return Fetch("worldBank/symbol/" + arg2, arg3, cell);
                case "comtrade":
                    // The comtrade route is built as country/type/category from arg2, arg4 and
                    // arg5, with the columns in arg3.
                    return Fetch("comtrade/country/" + arg2 + "/" + arg4 + "/" + arg5, arg3, cell);
                default:
                    return Fetch("markets/symbol/" + arg1, arg2, cell);
            }
        }

        [ExcelFunction]
        public static object TEFinancialsHistorical(string symbol, string category, string columns, string d1, string d2,
            [ExcelArgument(AllowReference = true)] object cell)
        {
            return Fetch("financials/historical/" + symbol + "/" + category, columns, cell, d1, d2);
        }

        [ExcelFunction]
        public static object SearchEconomy(string country, string category, string columns, string d1, string d2,
            [ExcelArgument(AllowReference = true)] object cell)
        {
            // Only this function passes fromHistorical as true; the queued macro copies it to
            // helperClass.fromHistorical before TEPrint runs.
            return Fetch("historical/country/" + country + "/indicator/" + category, columns, cell, d1, d2, true);
        }

        [ExcelFunction]
        public static object TERatingsHistorical(string countries, string periodicity, string columns,
            [ExcelArgument(AllowReference = true)] object cell)
        {
            return Fetch("ratings/" + periodicity + "/" + countries, columns, cell);
        }

        [ExcelFunction]
        public static object TEFred(string state, string county, string columns, string ticker,
            [ExcelArgument(AllowReference = true)] object cell)
        {
            // Precedence is ticker, then a county other than "All", then state; TEFred("New
            // York","Kings",cols,"",C3) asks for fred/snapshot/county/Kings.
            if (!string.IsNullOrEmpty(ticker)) return Fetch("fred/snapshot/symbol/" + ticker, columns, cell);
            if (!string.IsNullOrEmpty(county) && county != "All") return Fetch("fred/snapshot/county/" + county, columns, cell);
            return Fetch("fred/snapshot/state/" + state, columns, cell);
        }

        /// <summary>Asks the API for the route's rows and queues TEPrint to write them; returns how many came, or a message.</summary>
        private static object Fetch(string route, string columns, object cell, string d1 = "", string d2 = "", bool fromHistorical = false)
        {
            var app = (Excel.Application)ExcelDnaUtil.Application;
            var formulaCell = app.Caller;
            // Precondition: cell must be an ExcelReference, since any other value fails this cast.
            var reference = (ExcelReference)cell;
            // ExcelReference counts from 0 and Cells from 1, so the +1 gives the very cell named:
            // C3 is RowFirst 2, ColumnFirst 2, and Cells[3, 3] here.
            var dataStartCell = (Excel.Range)formulaCell.Worksheet.Cells[reference.RowFirst + 1, reference.ColumnFirst + 1];
            // The caller's formula text is read now, while it is being computed, so TEPrint can
            // keep it with the rows it writes.
            string formula = formulaCell.Formula.ToString();

            string url = helperClass.host + route + "?c=YOUR_API_KEY&excel=" + loginForm.excelVersion;
            // The dates are added only when given, so an empty d1 or d2 leaves that end of the
            // span open.
            if (!string.IsNullOrEmpty(d1)) url += "&d1=" + d1;
            if (!string.IsNullOrEmpty(d2)) url += "&d2=" + d2;
            JArray rows;
            try
            {
                using (var wc = new WebClient())
                {
                    // Any network or JSON error is logged and shown in the cell as "Request
                    // failed", and nothing is queued.
                    rows = JArray.Parse(wc.DownloadString(url));
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
                return "Request failed";
            }
            // An empty array queues no print, so cells written by earlier runs stay as they are.
            if (rows.Count == 0) return "No data available";

            TERibbon.app = app;
            TERibbon.sheet = formulaCell.Worksheet;
            // Excel does not let a worksheet function write other cells, so printing is queued to
            // run as a macro after this function returns its count.
            ExcelAsyncUtil.QueueAsMacro(() =>
            {
                helperClass.fromHistorical = fromHistorical;
                new TEPrint(columns, rows, dataStartCell, formula, formulaCell).PopulateData();
            });
            return rows.Count;
        }
    }
}
