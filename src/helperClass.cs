/*
 * Holds static state and helpers that the add-in's dialogs share: the API host, strings and flags
 * that carry the current formula between forms, fixed column-name lists for each data source, and
 * country and US-state lists. It also checks the API for a newer version and gives two helpers for
 * the active cell through Excel-DNA's Application object. Every member is static, so all dialogs
 * read and change the same values.
 */
using ExcelDna.Integration;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Excel = Microsoft.Office.Interop.Excel;

namespace CYBERO
{
    public class helperClass
    {
        public static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>The API address, with a trailing slash.</summary>
        public static string host = Environment.GetEnvironmentVariable("TE_API_HOST") ?? "https://api.tradingeconomics.com/";

        public static TERibbon ribbon;
        /// <summary>
        /// These fields can be changed and are static, so a value one dialog writes here stays
        /// visible to every other dialog until something replaces it.
        /// </summary>
        public static string runFormula = "";
        public static string formula = "";
        public static bool fromHistorical = false;
        public static bool fromCalendar = false;

        /// <summary>
        /// The arrays are shared instances, so changing one element changes that column list for
        /// every caller.
        /// </summary>
        public static string[] MarketHistColumns = { "Symbol", "Date", "Open", "High", "Low", "Close" };
        public static string[] marketsNames = { "Symbol", "Name", "Country", "Date", "Last", "DailyChange", "DailyPercentualChange" };
        public static string[] fredColumns = { "Symbol", "Date", "Value" };
        public static string[] fredSnapshotColumns = { "Symbol", "Title", "State", "County", "LatestValue", "LatestValueDate", "Frequency", "URL" };
        public static string[] eurostatColumnsHistorical = { "Symbol", "Date", "Value" };
        public static string[] eurostatSnapshotColumns = { "Symbol", "Country", "Category", "LatestValue", "LatestValueDate" };
        public static string[] wbSnapshotColumns = { "Symbol", "Country", "Category", "LatestValue", "LatestValueDate" };
        public static string[] comtradeSnapshotColumns = { "Country1", "Country2", "Type", "Category", "Date", "Value" };
        public static string[] financialsHistoricalColumns = { "Symbol", "Category", "Date", "Value" };
        public static string[] histNames = { "Country", "Category", "DateTime", "Value" };
        public static string[] RatingColumnsHistorical = { "Country", "Date", "Agency", "Rating", "Outlook" };

        public static Dictionary<string, string[]> continents = new Dictionary<string, string[]>
        {
            { "Africa", new[] { "Egypt", "Kenya", "Morocco", "Nigeria", "South Africa" } },
            { "America", new[] { "Argentina", "Brazil", "Canada", "Chile", "Colombia", "Mexico", "United States" } },
            { "Asia", new[] { "China", "India", "Indonesia", "Japan", "Saudi Arabia", "South Korea", "Turkey" } },
            { "Australia", new[] { "Australia", "New Zealand" } },
            { "Europe", new[] { "France", "Germany", "Greece", "Italy", "Netherlands", "Portugal", "Spain", "Sweden", "Switzerland", "United Kingdom" } }
        };

        /// <summary>
        /// Joins all continent lists and sorts the names. With the lists above this gives 31 names,
        /// starting with "Argentina". Static initializers run in textual order, so continents must
        /// stay above this line and this line above myCountrysDict.
        /// </summary>
        public static string[] cntry = continents.Values.SelectMany(c => c).OrderBy(c => c).ToArray();

        /// <summary>The API's name for each country name that search items carry.</summary>
        public static Dictionary<string, string> myCountrysDict = cntry.ToDictionary(c => c, c => c.ToLower());

        /// <summary>
        /// Index 0 holds "All", not a state, and the 51 entries after it are the states plus the
        /// District of Columbia.
        /// </summary>
        public static string[] states =
        {
            "All", "Alabama", "Alaska", "Arizona", "Arkansas", "California", "Colorado", "Connecticut", "Delaware", "District of Columbia",
            "Florida", "Georgia", "Hawaii", "Idaho", "Illinois", "Indiana", "Iowa", "Kansas", "Kentucky", "Louisiana", "Maine", "Maryland",
            "Massachusetts", "Michigan", "Minnesota", "Mississippi", "Missouri", "Montana", "Nebraska", "Nevada", "New Hampshire", "New Jersey",
            "New Mexico", "New York", "North Carolina", "North Dakota", "Ohio", "Oklahoma", "Oregon", "Pennsylvania", "Rhode Island",
            "South Carolina", "South Dakota", "Tennessee", "Texas", "Utah", "Vermont", "Virginia", "Washington", "West Virginia", "Wisconsin", "Wyoming"
        };

        /// <summary>True when the API offers a newer version than this add-in's; false when it can't tell.</summary>
        public static async Task<bool> CheckVersionAsync()
        {
            try
            {
                using (var wc = new HttpClient())
                {
                    // Sends the running Excel's version string as the excel parameter. A reply
                    // with no "version" key makes json["version"] null, ToString then throws, and
                    // the catch below turns that into false.
                    var json = JObject.Parse(await wc.GetStringAsync(host + "version?c=YOUR_API_KEY&excel=" + loginForm.excelVersion));
                    // System.Version compares each component as a number, so "2.10" is newer than
                    // "2.9". Components that are not given count as -1, so an API reply of "2.1"
                    // counts as older than an assembly version of 2.1.0.0.
                    return new Version(json["version"].ToString()) > typeof(helperClass).Assembly.GetName().Version;
                }
            }
            catch (Exception ex)
            {
                // Any failure here, whether network, JSON or version format, is logged and
                // reported as "no upgrade", so no exception reaches the caller.
                log.Error(ex);
                return false;
            }
        }

        public static string RangeAddress()
        {
            var app = (Excel.Application)ExcelDnaUtil.Application;
            // Both flags are false, so the address is relative, for example "B3" rather than
            // "$B$3".
            return app.ActiveCell.Address[false, false, Excel.XlReferenceStyle.xlA1];
        }

        public static Excel.Range CellAddress(string address)
        {
            var app = (Excel.Application)ExcelDnaUtil.Application;
            // Resolves the address on whichever sheet is active at call time, not on the sheet
            // stored in TERibbon.sheet.
            return ((Excel.Worksheet)app.ActiveSheet).Range[address];
        }
    }
}
