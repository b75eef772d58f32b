/*
 * Shows a small dialog where the user picks a frequency and a date range for one or more JSON
 * search results, then turns that choice into an Excel worksheet formula. The constructor reads
 * the type of the first result and fills the frequency dropdown. Selecting an entry fires the
 * selection handlers, which reset the pickers and the start_date/end_date strings. The picker
 * handlers keep those strings in step with the controls. DataBtn_Click validates the range, builds
 * a formula string chosen by type and frequency, stores it in helperClass.formula and
 * TERibbon.cellRange, writes it into that range and closes the form. Several handlers mutate
 * frequency and the date strings, so the value DataBtn_Click sees depends on which events ran
 * last.
 */
using NLog;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using xl = Microsoft.Office.Interop.Excel;

namespace CYBERO
{
    public class PickTimeInterval : Form
    {
        /// <summary>
        /// First selected result; the eurostat Historical branch reads its symbol, so only one
        /// series is requested there even when several items are selected.
        /// </summary>
        JToken selectedItem;
        /// <summary>
        /// Starts from the first item's "frequency" field but is overwritten whenever the dropdown
        /// selection changes; DataBtn_Click compares it against the exact strings "Daily",
        /// "Intraday", "Snapshot" and "Historical".
        /// </summary>
        string frequency;
        string type;
        string category;
        List<JToken> selectedItems;
        /// <summary>
        /// Dates are kept as text and re-parsed in DataBtn_Click; handlers write them in both
        /// "yyyy/MM/dd" and "yyyy-MM-dd" form, so code must parse them rather than compare the
        /// strings.
        /// </summary>
        string start_date = DateTime.Now.AddDays(-10).ToString("yyyy/MM/dd");
        string end_date = DateTime.Now.ToString("yyyy/MM/dd");

        public static Logger log = LogManager.GetCurrentClassLogger();
        public static bool fromSearch = false;
        /// <summary>
        /// Static, so once set by any instance it stays true for every later dialog in the process.
        /// </summary>
        public static bool fromWinForm = false;

        public PickTimeInterval(List<JToken> selectedItems)
        {
            log.Warn("PickTimeInterval()");
            try
            {
                // Must run first: it creates the controls and wires their events, which every
                // following line relies on.
                InitializeComponent();
                // An empty list throws here, and a result without "frequency", "type" or
                // "category" makes ToString fail on a null token; either way the catch below only
                // logs, leaving a form with an empty dropdown.
                selectedItem = selectedItems[0];
                frequency = selectedItems[0]["frequency"].ToString();
                type = selectedItems[0]["type"].ToString();
                this.selectedItems = selectedItems;
                this.category = selectedItems[0]["category"].ToString();

                // Per-type default start dates; fill_frequency_dropdown later selects its first
                // entry, and the selection handler then sets its own start date, e.g. fred lands
                // on Historical and moves back 365 days, not 90.
                if (type == "fred")
                {
                    start_date = DateTime.Now.AddDays(-90).ToString("yyyy/MM/dd");
                }

                if (type == "economic" || type == "financials" || type == "eurostat")
                {
                    start_date = DateTime.Now.AddDays(-365).ToString("yyyy/MM/dd");

                }

                // Assigning Value fires dateTimePicker1_ValueChanged_1 when it differs, which
                // rewrites start_date in dash form.
                dateTimePicker1.Value = DateTime.Parse(start_date);

                // Called after type is read and the picker is set, because selecting index 0
                // triggers the handlers that override frequency and both dates.
                fill_frequency_dropdown(type);
                // The label holds validation messages from DataBtn_Click, so the designer
                // placeholder text is cleared.
                label3.Text = "";
                CenterToScreen();
                log.Debug("selectedItem =>" + selectedItem);
                log.Debug("frequency =>" + frequency);
            }
            catch (Exception Ex)
            {
                log.Error(Ex);
            }
        }

        private async void DataBtn_Click(object sender, EventArgs e)
        {
            log.Warn("DataBtn_Click()");
            // The upgrade form is shown without blocking, so building and writing the formula
            // continues whether or not an upgrade exists.
            bool haveVersion = await helperClass.CheckVersionAsync();
            if (haveVersion)
            {
                new upgradeFrm(helperClass.ribbon).Show();
            }
            try
            {
                // Parsing the stored text throws on a malformed value; the catch at the end logs
                // it and the dialog stays open.
                DateTime start_date_check = DateTime.Parse(start_date);
                DateTime end_date_check;
                // The checkbox is what enables the end picker (see
                // all_data_checkbox_CheckedChanged), so only a checked box means an explicit end
                // date that must be validated.
                if (all_data_checkbox.Checked)
                {
                    end_date_check = DateTime.Parse(end_date);
                    if (end_date_check < start_date_check)
                    {
                        System.Windows.Forms.MessageBox.Show("End date cannot be less than start date");
                        // On an inverted range the end picker is reset to today and nothing is
                        // written; the user must press OK again.
                        end_date_check = DateTime.Today;
                        dateTimePicker2.Value = end_date_check;
                        return;
                    }
                }
                else
                {
                    // Unchecked means no end date is sent; today is used only as the upper bound
                    // for the Intraday length check.
                    end_date = "";
                    end_date_check = DateTime.Today;
                }
                if (frequency == "Daily")
                {
                    if (dateTimePicker2.Enabled == false)
                    {
                        end_date = "";
                    }
                    else
                    {
                        end_date = dateTimePicker2.Value.ToString("yyyy-MM-dd");
                    }
                }
                else if (frequency == "Intraday")
                {
                    if (dateTimePicker2.Enabled == true)
                    {

                        if (start_date_check == end_date_check)
                        {
                            end_date = end_date_check.AddDays(1).ToString("yyyy/MM/dd");
                        }

                        // Days counts whole days; start and end parsed from date-only text 8 days
                        // apart give 8 and are rejected, while 7 days apart are allowed.
                        TimeSpan duration = end_date_check - start_date_check;
                        if (duration.Days > 7)
                        {
                            label3.Text = "Intraday is limited to 1-Week";
                            return;
                        }
                        // Uses the picker Text, which under the Intraday custom format carries
                        // hours and minutes.
                        if (start_date_check != end_date_check) end_date = dateTimePicker2.Text;
                    }
                    else
                    {
                        end_date = "";
                    }
                    // Reads the start from the picker text so the time of day set under the
                    // Intraday format is included.
                    start_date = dateTimePicker1.Text;
                    log.Warn("End Date => " + end_date);
                    log.Warn("Start Date => " + start_date);
                }
                fromWinForm = true;
                string TEformula = "";
                string[] allMarkets = { "commodity", "idx", "forex", "bond", "equity", "fred", "eurostat", "financials", "economic", "mkt" , "wb", "comtrade"};
                string[] snapshotMarkets = { "comtrade" };
                string tab = selectedItems[0]["type"].ToString();
                log.Warn("tab => " + tab);

                if (allMarkets.Contains(tab))
                {
                    log.Debug("allMarkets contains => " + tab);
                    log.Debug("frequency => " + frequency);
                    // Every selected item's "s" symbol is collected; for two items the formula
                    // receives "A,B" as a single quoted argument.
                    var symbols = Enumerable.Select(selectedItems, x => x["s"].ToString()).ToArray();
                    string joinedSymbols = string.Join(",", symbols);
                    log.Info("symbols => " + joinedSymbols);
                    if (frequency == "Daily")
                    {
                        log.Warn(TEformula);
                        // The last placeholder is left unquoted so the formula gets a relative
                        // reference to the cell at row 2, column 2 of the helper's range, the
                        // Address[false, false] form having no dollar signs.
                        TEformula = String.Format("=TEMrktsHist( \"{0}\",\"{1}\", \"{2}\", \"{3}\", \"{4}\", \"{5}\", {6})"
                        , "historical", joinedSymbols, string.Join(",", helperClass.MarketHistColumns), start_date, end_date, "", helperClass.CellAddress(helperClass.RangeAddress())[2, 2].Address[false, false, xl.XlReferenceStyle.xlA1]);
                        updateHistoric.updateHistoricFile(TEformula, "Search " + tab);
                    }
                    else if (frequency == "Intraday")
                    {
                        log.Trace("symbols => " + joinedSymbols);
                        TEformula = String.Format("=TEMrktsIntraday( \"{0}\",\"{1}\", \"{2}\", \"{3}\", \"{4}\", {5})",
                                     "intraday", joinedSymbols, string.Join(",", helperClass.MarketHistColumns), start_date, end_date, helperClass.CellAddress(helperClass.RangeAddress())[2, 2].Address[false, false, xl.XlReferenceStyle.xlA1]);
                        log.Trace("TEformula => " + TEformula);
                        updateHistoric.updateHistoricFile(TEformula, "Search " + tab);

                    }
                    else if (frequency == "Historical" && tab == "fred")
                    {
                        // Symbols carry a ":fred" suffix that is stripped, e.g. "X:fred,Y:fred"
                        // becomes "X,Y".
                        joinedSymbols = joinedSymbols.Replace(":fred", "");
                        string fredTransform = string.Join(",", helperClass.fredColumns);
                        // The end picker is disabled under Historical but still holds the date the
                        // selection handler gave it, so its text replaces the empty end_date set
                        // when the checkbox is unchecked.
                        end_date = dateTimePicker2.Text;
                        TEformula = String.Format("=TEMrktsHist( \"{0}\",\"{1}\",\"{2}\", \"{3}\", \"{4}\", {5})"
                        , tab, joinedSymbols, fredTransform, start_date, end_date, helperClass.CellAddress(helperClass.RangeAddress())[2, 2].Address[false, false, xl.XlReferenceStyle.xlA1]);
                        updateHistoric.updateHistoricFile(TEformula, "Search " + tab);
                    }
                    else if (frequency == "Snapshot" && tab == "fred")
                    {
                        // helperClass.runFormula is set here and in the financials branch only.
                        helperClass.runFormula = "RunAutomatically = 1";
                        start_date = "";
                        end_date = "";
                        string fredSnapshotColumns = string.Join(",", helperClass.fredSnapshotColumns);
                        joinedSymbols = joinedSymbols.Replace(":fred", "");
                        TEformula = String.Format("=TEMrktsHist( \"{0}\",\"{1}\",\"{2}\", \"{3}\", \"{4}\", {5})"
                        , tab, joinedSymbols, fredSnapshotColumns, start_date, end_date, helperClass.CellAddress(helperClass.RangeAddress())[2, 2].Address[false, false, xl.XlReferenceStyle.xlA1]);
                        updateHistoric.updateHistoricFile(TEformula, "Search " + tab);
                    }
                    else if (frequency == "Historical" && tab == "eurostat")
                    {
                        string Columns = string.Join(",", helperClass.eurostatColumnsHistorical);
                        end_date = dateTimePicker2.Text;
                        TEformula = String.Format("=TEMrktsHist( \"{0}\",\"{1}\",\"{2}\", \"{3}\", \"{4}\", {5})"
                        , tab, selectedItem["s"].ToString().Replace(":eurostat", ""), Columns, start_date, end_date, helperClass.CellAddress(helperClass.RangeAddress())[2, 2].Address[false, false, xl.XlReferenceStyle.xlA1]);
                        updateHistoric.updateHistoricFile(TEformula, "Search " + tab);
                    }
                    else if (frequency == "Snapshot" && tab == "eurostat")
                    {
                        string Columns = string.Join(",", helperClass.eurostatSnapshotColumns);
                        start_date = "";
                        end_date = "";
                        // This Snapshot call has seven arguments, three of them empty strings,
                        // unlike the six-argument calls for wb, comtrade and other markets.
                        TEformula = String.Format("=TEMarketsSnapshot(\"{0}\", \"{1}\", \"{2}\", \"{3}\", \"{4}\", \"{5}\", {6})",
                                    tab, selectedItems[0]["s"].ToString().Replace(":eurostat", ""),Columns, "", "","", helperClass.CellAddress(helperClass.RangeAddress())[2, 2].Address[false, false, xl.XlReferenceStyle.xlA1]);
                        updateHistoric.updateHistoricFile(TEformula, "Search " + tab);
                    }
                    else if (frequency == "Snapshot" && tab == "wb" )
                    {
                        log.Info("Snapshot for " + tab);
                        string Columns = string.Join(",", helperClass.wbSnapshotColumns);
                        TEformula = String.Format("=TEMarketsSnapshot(\"{0}\", \"{1}\", \"{2}\", \"{3}\", \"{4}\", {5})",
                                    tab, selectedItems[0]["s"].ToString().Replace(":wb", ""), Columns, "", "", helperClass.CellAddress(helperClass.RangeAddress())[2, 2].Address[false, false, xl.XlReferenceStyle.xlA1]);
                        log.Info(TEformula);
                        
                    }
                    else if (frequency == "Snapshot" && tab == "comtrade")
                    {
                        string url = selectedItems[0]["url"].ToString();
                        log.Info("url -> " + url);
                        // The url is split on '/', so a value shaped like "/r/f/c" yields "", "r",
                        // "f", "c" and indexes 1 to 3 pick the three parts; fewer parts throw and
                        // are only logged.
                        string[] urlParts = url.Split('/');
                        string reporting_country = urlParts[1];
                        string frq = urlParts[2];
                        string category = urlParts[3];
                        log.Info("reporting_country -> " + reporting_country);
                        log.Info("type -> " + frq);
                        log.Info("category -> " + category);
                        log.Info("Snapshot for " + tab);
                        string Columns = string.Join(",", helperClass.comtradeSnapshotColumns);
                        TEformula = String.Format("=TEMarketsSnapshot(\"{0}\", \"{1}\", \"{2}\", \"{3}\", \"{4}\", {5})",
                                    tab, reporting_country,Columns,frq,category, helperClass.CellAddress(helperClass.RangeAddress())[2, 2].Address[false, false, xl.XlReferenceStyle.xlA1]);
                        log.Info(TEformula);

                    }
                    else if (frequency == "Snapshot")
                    {
                        log.Debug("frequency == Snapshot");
                        TEformula = String.Format("=TEMarketsSnapshot(\"{0}\", \"{1}\", \"{2}\", \"{3}\", \"{4}\", {5})",
                                 joinedSymbols,string.Join(",", helperClass.marketsNames), tab, "","", helperClass.CellAddress(helperClass.RangeAddress())[2, 2].Address[false, false, xl.XlReferenceStyle.xlA1]);
                        log.Info(TEformula);
                    }
                    else if (tab == "financials" && frequency == "Historical")
                    {
                        helperClass.runFormula = "RunAutomatically = 1";
                        // The symbol is expected to have at least three ':'-separated parts, e.g.
                        // "a:b:c" gives "a:b" as the first argument and "c" as the second.
                        string[] split_s = selectedItems[0]["s"].ToString().Split(':');
                        end_date = dateTimePicker2.Text;
                        string HistoricalTransform = string.Join(",", helperClass.financialsHistoricalColumns);
                        TEformula = String.Format("=TEFinancialsHistorical( \"{0}\",\"{1}\",\"{2}\", \"{3}\", \"{4}\", {5})"
                                           , split_s[0] + ":" + split_s[1], split_s[2], HistoricalTransform, start_date, end_date
                                           , helperClass.CellAddress(helperClass.RangeAddress())[2, 2].Address[false, false, xl.XlReferenceStyle.xlA1]);
                        updateHistoric.updateHistoricFile(TEformula, "Search " + tab);
                    }
                    else if (tab == "economic" && frequency == "Historical")//Economic_Historical
                    {
                        end_date = dateTimePicker2.Text;
                        JToken country = selectedItems[0]["country"];
                        // A country stored as an array is reduced to its first element, e.g.
                        // ["X","Y"] becomes "X".
                        if (country.ToString().Contains("["))
                        {
                            country = country[0];
                        }
                        // Names found in myCountrysDict are replaced by the mapped value; others
                        // pass through unchanged.
                        country = helperClass.myCountrysDict.ContainsKey(country.ToString()) ? helperClass.myCountrysDict[country.ToString()] : country.ToString();
                        string transform = string.Join(",", helperClass.histNames);
                        // Credit Rating series use the rating column set instead of the general
                        // historical names.
                        if (selectedItems[0]["category"].ToString() == "Credit Rating")
                        {
                            transform = string.Join(",", helperClass.RatingColumnsHistorical);
                        }
                        TEformula = String.Format("=SearchEconomy( \"{0}\", \"{1}\", \"{2}\", \"{3}\", \"{4}\", {5})",
                                   country, selectedItems[0]["category"].ToString(), transform, start_date, end_date, helperClass.CellAddress(helperClass.RangeAddress())[2, 2].Address[false, false, xl.XlReferenceStyle.xlA1]);
                        updateHistoric.updateHistoricFile(TEformula, "Search " + tab);
                    }
                }
                else if (snapshotMarkets.Contains(tab))
                {
                    log.Warn("PickTimeInterval " + 3);

                    string markets = tab == "wb" ? "worldBank" : tab == "comtrade" ? "comtrade" : tab == "mkt" ? "markets" : "";
                    string transform = markets == "markets" ? string.Join(",", helperClass.MarketHistColumns) : string.Join(",", helperClass.fredColumns);
                    string joinedSymbols = selectedItems[0]["s"].ToString().Replace(":wb", "").Replace(":fred", "");
                    TEformula = String.Format("=TEMrktsHist( \"{0}\",\"{1}\",\"{2}\", \"{3}\", \"{4}\", {5})"
                               , markets, joinedSymbols, transform, start_date, end_date, helperClass.CellAddress(helperClass.RangeAddress())[2, 2].Address[false, false, xl.XlReferenceStyle.xlA1]);
                    updateHistoric.updateHistoricFile(TEformula, "Search " + markets);
                }
                // Reached empty when no branch matched the type and frequency, e.g. a type missing
                // from allMarkets; the form stays open with the message.
                if (TEformula == "")
                {
                    label3.Text = frequency + " is not available";
                    return;
                }
                // The formula is stored before the range is fetched and written, and the target
                // range is the same helper range whose [2, 2] cell the formula references.
                helperClass.formula = TEformula;
                TERibbon.cellRange = helperClass.CellAddress(helperClass.RangeAddress());
                TERibbon.cellRange.Formula = helperClass.formula;
                // Closes only after a successful write; any exception above skips this and leaves
                // the dialog open.
                this.Close();
            }
            catch (Exception ex)
            {
                // Only the message is logged, so the user sees no error in the form.
                log.Error(ex.Message);
            }
        }

        private void selectedIndicator_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            log.Trace("selectedIndicator_MouseDoubleClick()");
            // Reuses the OK path, so a double-click runs the same validation and formula building.
            DataBtn_Click(sender, e);
        }

        private void dateTimePicker2_ValueChanged(object sender, EventArgs e)
        {
            log.Trace("dateTimePicker2_ValueChanged()");
            // Keeps end_date in step with the picker in dash form; DataBtn_Click later re-parses
            // or replaces it.
            end_date = dateTimePicker2.Value.ToString("yyyy-MM-dd");
        }

        private void dateTimePicker1_ValueChanged_1(object sender, EventArgs e)
        {
            log.Trace("dateTimePicker1_ValueChanged_1()");

            // Every change to the start picker, including programmatic ones from the selection
            // handler, overwrites start_date here without a time part.
            start_date = dateTimePicker1.Value.ToString("yyyy-MM-dd");
        }

        private void freqDropdown_ValueChanged(object sender, EventArgs e)
        {
            frequency = freqDropdown.SelectedItem.ToString();
            log.Debug("frequency => " + frequency);
            if (frequency == "Intraday")
            {
                // Intraday switches both pickers to a format with hours and minutes so their Text
                // carries the time used in the formula.
                dateTimePicker1.Format = DateTimePickerFormat.Custom;
                dateTimePicker2.Format = DateTimePickerFormat.Custom;
                dateTimePicker1.CustomFormat = "yyyy-MM-dd HH:mm";
                dateTimePicker2.CustomFormat = "yyyy-MM-dd HH:mm";
            }
            else if (frequency == "Daily")
            {
                // Daily only restores the date-only pattern; Format is already Custom from the
                // designer and is not reset by any handler.
                dateTimePicker1.CustomFormat = "yyyy-MM-dd";
                dateTimePicker2.CustomFormat = "yyyy-MM-dd";
            }

        }

        private void fill_frequency_dropdown(string type)
        {
            log.Warn("Frequency => " + type);

            // Types with Historical and Snapshot options; the first one is selected, which fires
            // both selection handlers.
            if (type == "fred" || type == "eurostat" || type == "wb" || type == "comtrade")
            {
                freqDropdown.Items.Add("Historical");
                freqDropdown.Items.Add("Snapshot");
                freqDropdown.SelectedIndex = 0;
            }
            else if (type == "financials" || type == "economic")
            {
                freqDropdown.Items.Add("Historical");
                freqDropdown.SelectedIndex = 0;
                freqDropdown.Hide();
            }
            else
            {
                // Remaining market types get Daily, Intraday and Snapshot, with Daily preselected
                // and its 7-day default range.
                freqDropdown.Items.Add("Daily");
                freqDropdown.Items.Add("Intraday");
                freqDropdown.Items.Add("Snapshot");
                freqDropdown.SelectedIndex = 0;
            }
        }

        private void freqDropdown_SelectedIndexChanged(object sender, EventArgs e)
        {
            log.Debug("freqDropdown_SelectedIndexChanged()");
            frequency = freqDropdown.SelectedItem.ToString();

            if (frequency == "Intraday")
            {
                log.Trace("Adjusting Intraday Start Date ");
                // The 3-day default stays inside the 7-day Intraday limit checked in
                // DataBtn_Click.
                var _startDate = DateTime.Now.AddDays(-3);
                var _endDate = DateTime.Now;
                start_date = _startDate.ToString("yyyy/MM/dd HH:mm");
                end_date = _endDate.ToString("yyyy/MM/dd HH:mm");
                // Setting the picker values fires their ValueChanged handlers, which rewrite
                // start_date and end_date in dash form without the time.
                dateTimePicker1.Value = _startDate;
                dateTimePicker2.Value = _endDate;

                dateTimePicker1.Enabled = true;
                all_data_checkbox.Enabled = true;
                frequency = "Intraday";
            }
            else if (frequency == "Daily")
            {
                log.Trace("Adjusting Daily Start Date ");
                var _startDate = DateTime.Now.AddDays(-7);
                var _endDate = DateTime.Now;
                start_date = _startDate.ToString("yyyy/MM/dd");
                end_date = _endDate.ToString("yyyy/MM/dd");
                dateTimePicker1.Value = _startDate;
                dateTimePicker2.Value = _endDate;
                dateTimePicker1.Enabled = true;
                all_data_checkbox.Enabled = true;
                frequency = "Daily";
            }
            else if (frequency == "Snapshot")
            {
                log.Warn("Adjusting Snapshot Start Date ");
                var _startDate = DateTime.Now;
                var _endDate = DateTime.Now;
                start_date = _startDate.ToString("yyyy/MM/dd");
                end_date = _endDate.ToString("yyyy/MM/dd");
                dateTimePicker1.Value = _startDate;
                dateTimePicker2.Value = _endDate;
                // Snapshot sends no range, so both pickers and the checkbox are disabled.
                dateTimePicker2.Enabled = false;
                dateTimePicker1.Enabled= false;
                all_data_checkbox.Enabled = false;
                frequency = "Snapshot";
            }
            else if (frequency == "Historical")
            {
                log.Warn("Historical Selected ");
                var _startDate = DateTime.Now.AddDays(-365);
                var _endDate = DateTime.Now;
                start_date = _startDate.ToString("yyyy/MM/dd");
                end_date = _endDate.ToString("yyyy/MM/dd");
                dateTimePicker1.Value = _startDate;
                dateTimePicker2.Value = _endDate;
                // Historical lets the user move only the start; the end picker keeps today, which
                // the Historical branches read from its text.
                dateTimePicker2.Enabled = false;
                dateTimePicker1.Enabled = true;
                all_data_checkbox.Enabled = false;
                frequency = "Historical";
            }
        }

        private void xBtn_Click(object sender, EventArgs e)
        {
            log.Trace("xBtn_Click()");
            Close();
        }

        private void all_data_checkbox_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox state alone decides whether DataBtn_Click validates an end date or
            // drops it.
            if (all_data_checkbox.Checked)
            {
                dateTimePicker2.Enabled = true;
            }
            else
            {
                dateTimePicker2.Enabled = false;
            }
        }
        #region Designer

        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DataBtn = new System.Windows.Forms.Button();
            dateTimePicker1 = new DateTimePicker();
            dateTimePicker2 = new DateTimePicker();
            label1 = new Label();
            label2 = new Label();
            freqDropdown = new ComboBox();
            label3 = new Label();
            all_data_checkbox = new CheckBox();
            SuspendLayout();
            // 
            // DataBtn
            // 
            DataBtn.BackColor = Color.ForestGreen;
            DataBtn.FlatAppearance.BorderSize = 0;
            DataBtn.FlatStyle = FlatStyle.Flat;
            DataBtn.Font = new Font("Microsoft JhengHei", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            DataBtn.ForeColor = Color.White;
            DataBtn.Location = new Point(105, 329);
            DataBtn.Margin = new Padding(4);
            DataBtn.Name = "DataBtn";
            DataBtn.Size = new Size(99, 31);
            DataBtn.TabIndex = 4;
            DataBtn.Text = "OK";
            DataBtn.UseVisualStyleBackColor = false;
            DataBtn.Click += DataBtn_Click;
            // 
            // dateTimePicker1
            // 
            dateTimePicker1.CustomFormat = "yyyy-MM-dd";
            dateTimePicker1.Font = new Font("Microsoft JhengHei", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dateTimePicker1.Format = DateTimePickerFormat.Custom;
            dateTimePicker1.Location = new Point(74, 122);
            dateTimePicker1.Name = "dateTimePicker1";
            dateTimePicker1.Size = new Size(173, 29);
            dateTimePicker1.TabIndex = 5;
            dateTimePicker1.ValueChanged += dateTimePicker1_ValueChanged_1;
            // 
            // dateTimePicker2
            // 
            dateTimePicker2.CalendarTitleBackColor = SystemColors.ActiveCaptionText;
            dateTimePicker2.CustomFormat = "yyyy-MM-dd";
            dateTimePicker2.Enabled = false;
            dateTimePicker2.Font = new Font("Microsoft JhengHei", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            dateTimePicker2.Format = DateTimePickerFormat.Custom;
            dateTimePicker2.Location = new Point(74, 240);
            dateTimePicker2.Name = "dateTimePicker2";
            dateTimePicker2.Size = new Size(167, 29);
            dateTimePicker2.TabIndex = 6;
            dateTimePicker2.ValueChanged += dateTimePicker2_ValueChanged;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft JhengHei", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.Location = new Point(115, 87);
            label1.Name = "label1";
            label1.Size = new Size(89, 22);
            label1.TabIndex = 7;
            label1.Text = "Start Date";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Microsoft JhengHei", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label2.Location = new Point(122, 206);
            label2.Name = "label2";
            label2.Size = new Size(82, 22);
            label2.TabIndex = 8;
            label2.Text = "End Date";
            // 
            // freqDropdown
            // 
            freqDropdown.Font = new Font("Microsoft JhengHei", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            freqDropdown.FormattingEnabled = true;
            freqDropdown.Location = new Point(74, 39);
            freqDropdown.Name = "freqDropdown";
            freqDropdown.Size = new Size(173, 28);
            freqDropdown.TabIndex = 31;
            freqDropdown.SelectedIndexChanged += freqDropdown_SelectedIndexChanged;
            freqDropdown.SelectedValueChanged += freqDropdown_ValueChanged;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Microsoft JhengHei", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label3.Location = new Point(70, 154);
            label3.Name = "label3";
            label3.Size = new Size(58, 22);
            label3.TabIndex = 32;
            label3.Text = "label3";
            // 
            // all_data_checkbox
            // 
            all_data_checkbox.AutoSize = true;
            all_data_checkbox.Location = new Point(98, 209);
            all_data_checkbox.Name = "all_data_checkbox";
            all_data_checkbox.Size = new Size(18, 17);
            all_data_checkbox.TabIndex = 33;
            all_data_checkbox.UseVisualStyleBackColor = true;
            all_data_checkbox.CheckedChanged += all_data_checkbox_CheckedChanged;
            // 
            // PickTimeInterval
            // 
            AutoScaleDimensions = new SizeF(9F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.WhiteSmoke;
            ClientSize = new Size(323, 392);
            Controls.Add(all_data_checkbox);
            Controls.Add(label3);
            Controls.Add(freqDropdown);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(dateTimePicker2);
            Controls.Add(dateTimePicker1);
            Controls.Add(DataBtn);
            Font = new Font("Microsoft Sans Serif", 9.75F);
            FormBorderStyle = FormBorderStyle.Fixed3D;
            Margin = new Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PickTimeInterval";
            ShowIcon = false;
            Text = "Select Data";
            ResumeLayout(false);
            PerformLayout();
           
        }

        Button DataBtn;
        DateTimePicker dateTimePicker1;
        DateTimePicker dateTimePicker2;
        private Label label1;
        private Label label2;
        private ComboBox freqDropdown;
        /// <summary>
        /// Shows validation messages such as the Intraday limit or an unavailable frequency;
        /// cleared in the constructor.
        /// </summary>
        private Label label3;
        /// <summary>
        /// Enables the end picker when checked; the selection handler disables it for Snapshot and
        /// Historical.
        /// </summary>
        private CheckBox all_data_checkbox;

        #endregion
    }
}
