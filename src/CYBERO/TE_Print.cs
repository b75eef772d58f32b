/*
 * Writes a JSON result set into an Excel worksheet and records where it went. PopulateData holds
 * DataWriteMutex while data_to_excel turns the JArray into a 2-D object array through ParseJArray
 * and writes it below the start cell; header_to_excel then writes the column names. ParseJArray
 * guesses the request type from the column names and picks either the keyed-row Transpose or the
 * flat-sequence TransposeHistorical, each backed by the ConvertToDateTime helpers.
 * TransposeHistorical can reorder the shared _names array, which later steps read. The finished
 * block is stored in the static TERibbon dictionaries under the formula cell's address and the
 * sheet index.
 */
using Microsoft.Office.Interop.Excel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using Excel = Microsoft.Office.Interop.Excel;
using System.Runtime.InteropServices;

using System.Linq;
using System.Threading;
using Range = Microsoft.Office.Interop.Excel.Range;
using NLog;
using System.Globalization;

namespace CYBERO
{
    public class TEPrint
    {
        public static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Polling interval for WaitForExcelToBeReady; with MaxCalculationWaitIntervals of 200 the
        /// wait gives up after about 200 × 50 ms = 10 seconds.
        /// </summary>
        public const int CalculationWaitTimeMs = 50;
        public const int MaxCalculationWaitIntervals = 200;
        /// <summary>
        /// Pause before PopulateData retries after a COM error that signals Excel is busy.
        /// </summary>
        public const int RetryWaitTimeMs = 500;

        private readonly Range _formulaCell;
        private readonly Range _dataStartCell;
        /// <summary>
        /// Column names as split from the constructor argument. Not readonly because
        /// TransposeHistorical replaces it with a reordered list, and the header, the last-cell
        /// calculation and the stored formula all read it afterwards.
        /// </summary>
        public string[] _names;
        public readonly string _curCel;
        public readonly bool _threaded;
        public readonly JArray _data;

        /// <summary>
        /// The target sheet is always taken from the data start cell, so every write goes to the
        /// sheet that cell belongs to.
        /// </summary>
        private Worksheet _currentWorksheet => _dataStartCell.Worksheet;
        /// <summary>
        /// Instance mutex, so it only serialises PopulateData calls made on this same TEPrint
        /// object.
        /// </summary>
        public System.Threading.Mutex DataWriteMutex = new Mutex();

        public Range writeRange;
        public readonly string _newFormula;

        /// <summary>
        /// Initializes a new instance of the <see cref="TEPrint"/> class.
        /// </summary>
        /// <param name="names">Comma-separated list of columns coming from TE; otherwise, blank</param>
        /// <param name="data">JArray following the TE JSON format</param>
        /// <param name="dataStartCell">Data starting Cell</param>
        /// <param name="threaded">Whether it should be treated in a threaded way</param>
        public TEPrint(string names, JArray data, Range dataStartCell, string newFormula, Range formulaCell, bool threaded = false)
        {
            // Names are split on commas without trimming, so entries may keep surrounding spaces;
            // Transpose trims them for key lookups, but the header is written as given.
            log.Trace("TEPrint()");
            _names = names.Split(',');
            _data = data;
            _dataStartCell = dataStartCell;
            _threaded = threaded;
            _newFormula = newFormula;
            _formulaCell = formulaCell;
        }

        private object[,] ParseJArray(JArray data, string[] names)
        {
            log.Warn("ParseJArray()");

            // Stays Other when no marker column matches, which sends the data through the
            // keyed-row Transpose.
            TEEnum.TERequestType req_type = TEEnum.TERequestType.Other;

            // The checks run in a fixed priority order and the first match wins, e.g. a list
            // holding both "Close" and "Actual" is treated as Calendar. Contains compares whole
            // entries, so a name with a leading space does not match.
            if (names != null && names.Length > 0)
            {
                log.Warn("ParseJArray_names: " + String.Join(", ", names));

                if (names.Contains("Actual"))
                {
                    req_type = TEEnum.TERequestType.Calendar;
                }
                else if (names.Contains("LatestValue"))
                {
                    req_type = TEEnum.TERequestType.Indicators;
                }
                else if (names.Contains("DailyPercentualChange"))
                {
                    req_type = TEEnum.TERequestType.Markets;
                }
                else if (names.Contains("Moodys"))
                {
                    req_type = TEEnum.TERequestType.RatingsLatest;
                }
                else if (names.Contains("Rating"))
                {
                    req_type = TEEnum.TERequestType.RatingsHistorical;
                }
                else if (names.Contains("Close"))
                {
                    req_type = TEEnum.TERequestType.MarketsDaily;

                    // check if intraday
                    if (!string.IsNullOrEmpty(_newFormula))
                    {
                        log.Warn("FORMULA: " + _newFormula);
                        if (_newFormula.ToLower().Contains("intraday"))
                        {
                            req_type = TEEnum.TERequestType.MarketsIntraday;
                        }
                    }
                }
                else if (names[0].Equals("DateTime"))
                {
                    req_type = TEEnum.TERequestType.Historical;
                }
            }

            log.Warn("TERequestType => " + req_type.ToString());

            object[,] newData;

            if (req_type == TEEnum.TERequestType.Historical)
            {
                // Historical data arrives as one flat sequence of values rather than keyed
                // objects, so it needs its own transposer.
                if (!TransposeHistorical(data, names, req_type, out newData))
                {
                    log.Warn("Failed to Transpose Historical Data.");
                }
            }
            else
            {
                if (!Transpose(data, names, req_type, out newData))
                {
                    log.Warn("Failed to Transpose Data");
                }
            }

            return newData;
        }

        /// <summary>
        /// Builds a rows × columns array in which each JSON object in data becomes one row and each
        /// name selects that row's property. A failing cell is logged and left null without
        /// stopping the rest, so partial data is still written.
        /// </summary>
        private bool Transpose(JArray data, string[] names, TEEnum.TERequestType reqType, out object[,] newData)
        {
            newData = new object[data.Count, names.Length];

            try
            {
                for (int i = 0; i < data.Count; i++)
                {
                    for (int c = 0; c < names.Length; c++)
                    {
                        try
                        {
                            string param_name = names[c].Trim();

                            // A date format is tried only for its own request type, and a failed
                            // attempt falls through to the general ConvertToDateTime; when that
                            // also fails the cell is written as an empty string.
                            if (param_name == "Date" || param_name == "DateTime")
                            {
                                DateTime dt;

                                if (reqType == TEEnum.TERequestType.MarketsDaily && ConvertToDateTimeDaily(data[i][param_name].ToString(), out dt))
                                {
                                    newData[i, c] = dt;
                                }
                                else if (reqType == TEEnum.TERequestType.MarketsIntraday && ConvertToDateTimeIntraday(data[i][param_name].ToString(), out dt))
                                {
                                    newData[i, c] = dt;
                                }
                                else if (ConvertToDateTime(data[i][param_name].ToString(), out dt))
                                {
                                    newData[i, c] = dt;
                                }
                                else
                                {
                                    newData[i, c] = "";
                                }
                            }
                            else if (param_name == "StartDate")
                            {
                                // Keeps only the text before the first space, which drops any time
                                // part that follows a space.
                                if (string.IsNullOrEmpty(data[i][param_name].ToString()))
                                {
                                    newData[i, c] = "";
                                }
                                else
                                {
                                    newData[i, c] = data[i][param_name].ToString().Split(' ')[0];
                                }
                            }
                            else
                            {
                                // Other columns keep the raw JToken and are written to the cell as
                                // they are.
                                newData[i, c] = data[i][param_name];
                            }

                        }
                        catch (Exception ex)
                        {
                            log.Error("transposeData Loop Message Error: " + ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message);
            }


            log.Trace("Success");
            return true;
        }

        /// <summary>
        /// Reads data as a flat sequence in which every group of names.Length consecutive values is
        /// one row and the first value of each group is a date. With 3 names, indices 0–2 fill row
        /// 0 and index 3 starts row 1 (3 / 3 = 1, 3 % 3 = 0, so it is parsed as a date). Only the
        /// first data.Count / names.Length rows are filled; the rest of the array stays null.
        /// </summary>
        private bool TransposeHistorical(JArray data, string[] names, TEEnum.TERequestType reqType, out object[,] newData)
        {
            log.Trace("TransposeHistorical()");

            string locational = "start";

            newData = new object[data.Count, names.Length];

            // The returned data (JSON) is not ordered in an alphabetial order so the first key might be country, but the we the column are order alphabetically
            // so country should not be the first column, the column will always be in an alphabetical order, so we can sort _names

            var NamesList = new List<string>();

            try
            {
                log.Trace("...");

                locational = "looping names";

                // Rebuilds _names as "DateTime" followed by the other names in ordinal order with
                // duplicates dropped. Only the field changes; the loop below still uses the names
                // parameter as passed in, and header_to_excel later writes the new order.
                string[] mySortedList = _names.OrderBy(x => x).ToArray();

                NamesList.Add("DateTime");
                foreach (string name in mySortedList)
                {
                    if (!NamesList.Contains(name))
                    {
                        NamesList.Add(name);
                    }
                }

                _names = NamesList.ToArray();

                locational = "looping rows";
                // The counter is advanced inside the inner loop, once per value, so each pass of
                // the outer loop consumes one full row of names.Length values.
                for (int i = 0; i < data.Count;)
                {
                    try
                    {
                        for (int c = 0; c < names.Length; c++)
                        {
                            locational = "c => " + c;

                            DateTime dt;

                            if (i >= names.Length)
                            {
                                locational = "X0";
                                if (((i % names.Length == 0)))
                                {
                                    locational = "X1";
                                    if (ConvertToDateTime(data[i].ToString(), out dt))
                                    {
                                        log.Trace("*************** 2 -> " + dt.ToString());
                                        locational = "X2";
                                        newData[(i / names.Length), c] = dt;
                                    }
                                    else
                                    {
                                        locational = "X3";
                                        log.Warn("Failed to Parse Date");
                                        newData[(i / names.Length), c] = "";
                                    }
                                }
                                else
                                {
                                    locational = "X4";
                                    newData[(i / names.Length), c] = data[i];
                                }
                            }
                            else
                            {
                                // While i is below names.Length the group index i / names.Length
                                // is 0, so this branch writes row 0 exactly as the branch above
                                // would.
                                locational = "y0";
                                if (((i % names.Length == 0)))
                                {
                                    locational = "y1";
                                    if (ConvertToDateTime(data[i].ToString(), out dt))
                                    {
                                        log.Trace("*************** 3 -> " + dt.ToString());
                                        locational = "y2";
                                        newData[0, c] = dt;
                                    }
                                    else
                                    {
                                        locational = "y3";
                                        log.Warn("Failed to Parse Date...");
                                        newData[0, c] = "";
                                    }
                                }
                                else
                                {
                                    locational = "y4";
                                    newData[0, c] = data[i];
                                }
                            }
                            i++;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error("error at step + " + locational + " " + ex.Message);
                    }
                }

            }
            catch (Exception ex)
            {
                log.Error("exeption at step + " + locational + " " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Wrapper for all the DateTime Parse
        /// </summary>
        private bool ConvertToDateTime(string s, out DateTime dt)
        {
            // Tries the current-culture parser first, then each exact invariant-culture format in
            // turn, returning on the first success. An ambiguous day/month string is therefore
            // read the way the machine's culture reads it before the fixed formats are tried.
            try
            {
                if (DateTime.TryParse(s, out dt))
                    return true;

                string frm = "MM/d/yy";
                if (DateTime.TryParseExact(s, frm, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    return true;

                frm = "yyyy-MM-dd";
                if (DateTime.TryParseExact(s, frm, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    return true;

                frm = "dd/MM/yyyy";
                if (DateTime.TryParseExact(s, frm, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    return true;

                frm = "d/MM/yyyy";
                if (DateTime.TryParseExact(s, frm, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    return true;


                return false;
            }

            catch (Exception ex)
            {
                log.Error("#convert" + ex.Message);
                dt = new DateTime();
                return false;
            }
        }

        /// <summary>
        /// Accepts only day/month/year with two-digit day and month and a four-digit year; on
        /// failure Transpose falls back to ConvertToDateTime.
        /// </summary>
        private bool ConvertToDateTimeDaily(string s, out DateTime dt)
        {
            try
            {
                string frm = "dd/MM/yyyy";
                if (DateTime.TryParseExact(s, frm, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    return true;
                else
                    log.Warn("Failed to parse string " + s + " as " + frm);

                return false;
            }

            catch (Exception ex)
            {
                log.Error("#convert" + ex.Message);
                dt = new DateTime();
                return false;
            }
        }

        /// <summary>
        /// After the culture-dependent parse, tries year-first and then day-first layouts with a
        /// 12-hour clock and an AM/PM marker.
        /// </summary>
        private bool ConvertToDateTimeIntraday(string s, out DateTime dt)
        {
            try
            {
                if (DateTime.TryParse(s, out dt))
                    return true;
                else
                    log.Warn("Failed to parse string " + s + " as datetime");

                string frm = "yyyy-MM-dd h:mm:ss tt";
                if (DateTime.TryParseExact(s, frm, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    return true;
                else
                    log.Warn("Failed to parse string " + s + " as " + frm);

                frm = "dd/MM/yyyy h:mm:ss tt";
                if (DateTime.TryParseExact(s, frm, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                    return true;
                else
                    log.Warn("Failed to parse string " + s + " as " + frm);

                return false;
            }

            catch (Exception ex)
            {
                log.Error("#convert" + ex.Message);
                dt = new DateTime();
                return false;
            }
        }

        /// <summary>
        /// Same job as Transpose and TransposeHistorical, but dates are parsed with Portuguese
        /// (Portugal) date rules. It first assumes keyed rows; if any cell throws, it restarts with
        /// the flat-sequence layout used by TransposeHistorical, also reordering _names.
        /// </summary>
        private object[,] ConvertNestedListToArray(JArray data, string[] names)
        {
            log.Trace("ConvertNestedListToArray()");

            object[,] newArray = new object[data.Count, names.Length];

            CultureInfo MyCultureInfo = CultureInfo.CreateSpecificCulture("pt-PT");

            try
            {
                log.Trace("starting");
                try
                {
                    for (int i = 0; i < data.Count; i++)
                    {
                        for (int c = 0; c < names.Length; c++)
                        {
                            // Convert.ToDateTime throws on text it cannot parse, and that
                            // exception is what triggers the alternative method below.
                            newArray[i, c] = (names[c] == "Date" || names[c] == "DateTime") ?
                                                Convert.ToDateTime(data[i][names[c]].ToString(), MyCultureInfo.DateTimeFormat) :
                                                data[i][names[c]];
                        }
                    }

                    log.Info("done!");
                }
                catch (Exception ex)
                {
                    log.Error(ex.Message);
                    log.Warn("Using Alternative Method");

                    // Prepare for out of order dates
                    string[] mySortedList = _names.OrderBy(x => x).ToArray();

                    List<string> NamesList = new List<string>();
                    NamesList.Add("DateTime");
                    foreach (string name in mySortedList)
                    {
                        if (!NamesList.Contains(name))
                        {
                            NamesList.Add(name);
                        }
                    }

                    _names = NamesList.ToArray();

                    // Same grouping as TransposeHistorical: every names.Length values form one
                    // row. Here the first failing value ends the whole loop through break.
                    for (int i = 0; i < data.Count;)
                    {
                        try
                        {
                            for (int c = 0; c < names.Length; c++)
                            {
                                if ((i >= names.Length))
                                {
                                    newArray[i / names.Length, c] = (i % names.Length == 0) ?
                                        Convert.ToDateTime(data[i].ToString(), MyCultureInfo.DateTimeFormat) :
                                        data[i];
                                }
                                else
                                {
                                    newArray[0, c] = (i % names.Length == 0) ?
                                        Convert.ToDateTime(data[i].ToString(), MyCultureInfo.DateTimeFormat) :
                                        data[i];
                                }
                                i += 1;
                            }
                        }
                        catch (Exception exx)
                        {
                            log.Error("### " + exx.Message);
                            break;
                        }
                    }
                }
            }


            catch (Exception e)
            {
                Trace.WriteLine(e.Message);
                log.Info(e.Message);
                log.Trace(e.StackTrace);
            }

            return newArray;
        }

        /// <summary>
        /// The order matters: data_to_excel runs first because its parsing may reorder _names, and
        /// the header, the block size and the stored column list must all see the final names.
        /// runTimes counts retries after busy-Excel COM errors.
        /// </summary>
        public void PopulateData(int runTimes = 0)
        {
            try
            {
                DataWriteMutex.WaitOne();
                Trace.WriteLine("PopulateData() - TEPrint - capture 0");

                data_to_excel();
                header_to_excel();

                // Bottom-right corner of the block: the header row plus one row per record,
                // spanning one column per name.
                Range lastCell = (Range)_currentWorksheet.Cells[_dataStartCell.Row + _data.Count, _dataStartCell.Column + _names.Length - 1];

                formulaColumns formulaCol = new formulaColumns(_newFormula, String.Join(",", _names), _currentWorksheet.Range[_dataStartCell, lastCell], _formulaCell);

                // Keyed by the formula cell's relative A1 address, so a rerun from the same cell
                // replaces the earlier entry instead of adding another.
                TERibbon.myFormulasDict[_formulaCell.Address[false, false, Excel.XlReferenceStyle.xlA1]] = formulaCol;

                // Stores the shared formulas dictionary under the current TERibbon sheet's index,
                // adding or replacing it.
                if (TERibbon.myMainDict.ContainsKey(TERibbon.sheet.Index.ToString()))
                    TERibbon.myMainDict[TERibbon.sheet.Index.ToString()] = TERibbon.myFormulasDict;
                else
                    TERibbon.myMainDict.Add(TERibbon.sheet.Index.ToString(), TERibbon.myFormulasDict);


                try
                {
                    DataWriteMutex.ReleaseMutex();
                }
                catch (Exception ex)
                {
                    log.Warn(ex.Message);
                }

                log.Warn("PopulateData() - TEPrint - done...");


            }
            catch (COMException e)
            {
                Trace.WriteLine("PopulateData() - TEPrint - catch");
                log.Trace("PopulateData() - TEPrint - catch");
                log.Info(e.Message);
                log.Trace(e.StackTrace);

                try
                {
                    DataWriteMutex.ReleaseMutex();
                }
                catch (Exception ex)
                {
                    log.Warn(ex.Message);
                }


                //  RPC_E_SERVERCALL_RETRYLATER || Excel busy
                if (((e.HResult == -2147417846) || (e.HResult == -2146777998)) && ++runTimes <= 2)
                {
                    Trace.WriteLine("PopulateData() - TEPrint - catch - again");

                    log.Warn("PopulateData() - TEPrint - again");
                    Thread.Sleep(RetryWaitTimeMs);
                    PopulateData(runTimes);
                    // Returning here leaves the COM release below to the innermost call, so it
                    // runs once per chain of retries.
                    return;
                }
            }
            catch (Exception)
            {
                // Non-COM failures free the mutex and rethrow, skipping the COM release below.
                DataWriteMutex.ReleaseMutex();
                throw;
            }
            try
            {
                // Releases the TERibbon sheet and application references and forces a collection
                // and finalizer pass.
                Marshal.ReleaseComObject(TERibbon.sheet);
                Marshal.ReleaseComObject(TERibbon.app);
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Writes the names as one row on the data start row, skipping the first name so the start
        /// cell itself is left untouched. With names Date,Close,Open at B2, "Close" and "Open" go
        /// to C2:D2. Any exception is retried straight away, at most twice more, with no delay.
        /// </summary>
        private void header_to_excel(int runTimes = 0)
        {
            log.Warn("header_to_excel() - TEPrint");

            try
            {
                Trace.WriteLine("header_to_excel() - TEPrint");

                Range headerStart = (Range)_currentWorksheet.Cells[_dataStartCell.Row, _dataStartCell.Column + 1];
                Range headerEnd = (Range)_currentWorksheet.Cells[_dataStartCell.Row, _dataStartCell.Column + _names.Length - 1];

                _currentWorksheet.Range[headerStart, headerEnd].Value2 = _names.Skip(1).ToArray();
            }
            catch (Exception e)
            {
                log.Warn("header_to_excel() - TEPrint - again");
                log.Error(e.Message);
                log.Error(e.StackTrace);
                // Excel is busy, lets just retry this a few times
                runTimes++;
                if (runTimes <= 2)
                {
                    header_to_excel(runTimes);
                }
            }
        }

        /// <summary>
        /// Writes the parsed array into the block that starts one row below the start cell and
        /// spans data.Count rows and _names.Length columns. Any exception is retried straight away,
        /// at most twice more; a failure after that is only logged.
        /// </summary>
        private void data_to_excel(int runTimes = 0)
        {
            try
            {
                log.Warn("_names.Length()");

                Trace.WriteLine("data_to_excel() - TEPrint");

                // Dump to table 
                Range target = (Range)_currentWorksheet.Cells[_dataStartCell.Row + _data.Count, _dataStartCell.Column + _names.Length - 1];

                // _dataStartCell[2, 1] is the cell directly below the start cell, so row 1 of the
                // block is left for the header.
                dynamic table_rng = _currentWorksheet.Range[_dataStartCell[2, 1], target];

                // Clearing formats first means that formats from an earlier, larger result do not
                // stay on cells this write now fills.
                table_rng.ClearFormats();
                table_rng.Value = ParseJArray(_data, _names);

                // The static helperClass flags ask for a one-time sort; each is reset after use so
                // the next write is not sorted. Historical data is sorted by column 1, then column
                // 2, both ascending.
                if (helperClass.fromHistorical) { 
                    log.Warn("from historical");
                    table_rng.Sort(table_rng.Columns[1], Excel.XlSortOrder.xlAscending, table_rng.Columns[2], Type.Missing, Excel.XlSortOrder.xlAscending); 
                    helperClass.fromHistorical = false;
                }

                if (helperClass.fromCalendar) { 
                    log.Warn("from calendar");
                    table_rng.Sort(table_rng.Columns[1], Excel.XlSortOrder.xlAscending); 
                    helperClass.fromCalendar = false;
                }
            }
            catch (Exception e)
            {
                log.Warn("data_to_excel() - TEPrint - again");
                log.Error(e.Message);
                // Excel is busy, lets just retry this a few times
                runTimes++;
                if (runTimes <= 2)
                {
                    data_to_excel(runTimes);
                }
            }
        }
        /// <summary>
        /// Polls Excel's calculation state until it reports done or 200 polls at 50 ms have passed.
        /// On timeout it shows a blocking message box and returns without throwing, so callers go
        /// on even when calculation has not finished.
        /// </summary>
        public void WaitForExcelToBeReady()
        {
            log.Trace("WaitForExcelToBeReady()");

            var calcState = _currentWorksheet.Application.CalculationState;

            var iterations = 0;
            while (calcState != XlCalculationState.xlDone && iterations < MaxCalculationWaitIntervals)
            {
                Thread.Sleep(CalculationWaitTimeMs);
                calcState = _currentWorksheet.Application.CalculationState;
                iterations++;
            }
            if (iterations >= MaxCalculationWaitIntervals)
            {
                MessageBox.Show("Max wait calculations iterations exceeded.");
                Trace.WriteLine("Max wait calculations iterations exceeded.");
            }
        }
    }
}
