/*
 * Tests of the add-in's worksheet output, read back through cell values. Each test either writes a
 * formula into B2, drives the PickTimeInterval dialog, or calls TEPrint directly through Print.
 * The expected layout is a result in B2, the anchor C3 left empty, headers on row 3 from D3, and
 * data from row 4. Tests share static state: TERibbon.myFormulasDict, TERibbon.sheet,
 * helperClass.host and the fromHistorical and fromCalendar flags, which tests restore or expect to
 * be reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CYBERO.Tests
{
    public class FormulaTests : AddInTest
    {
        [Theory]
        [InlineData("=TEMrktsHist( \"historical\",\"AAPL:US\", \"Symbol,Date,Open,High,Low,Close\", \"{-2}\", \"{-1}\", \"\", C3)", 2, "Date", "AAPL:US")]
        [InlineData("=TEMrktsIntraday( \"intraday\",\"CL1:COM\", \"Symbol,Date,Open,High,Low,Close\", \"{0} 00:00\", \"\", C3)", 2, "Date", "CL1:COM")]
        [InlineData("=TEMarketsSnapshot(\"eurostat\", \"DEHICP\", \"Symbol,Country,Category,LatestValue,LatestValueDate\", \"\", \"\", \"\", C3)", 1, "Country", "DEHICP")]
        [InlineData("=TEFinancialsHistorical( \"aapl:us\",\"eps\",\"Symbol,Category,Date,Value\", \"{-300}\", \"{0}\", C3)", 3, "Category", "aapl:us")]
        [InlineData("=SearchEconomy( \"united states,germany\", \"Unemployment Rate\", \"Country,Category,DateTime,Value\", \"{-80}\", \"{0}\", C3)", 4, "Category", "Germany")]
        [InlineData("=TERatingsHistorical(\"Chile,\", \"historical\", \"Country,Date,Agency,Rating,Outlook\", C3)", 2, "Date", "Chile")]
        [InlineData("=TEFred( \"California\",\"All\",\"Title,County\", \"\", C3)", 2, "County", "Per Capita Personal Income in Los Angeles County, California")]
        public void FormulaFillsTheSheetBelowItsReference(string formula, int rows, string header, string first)
        {
            // Each "{n}" is replaced by today plus n days as yyyy-MM-dd, so "{-2}" becomes the
            // date two days ago and "{0}" becomes today.
            formula = Regex.Replace(formula, @"\{(-?\d+)\}", days => DateTime.Today.AddDays(int.Parse(days.Groups[1].Value)).ToString("yyyy-MM-dd"));
            Sheet.Range["B2"].Formula = formula;
            // B2 shows the number of data rows written.
            Assert.Equal(rows, Value("B2"));
            Assert.Null(Value("C3"));
            Assert.Equal(header, Value("D3"));
            Assert.Equal(first, Value("C4"));
            // Together with the next line, this checks for exactly rows data rows from row 4. For
            // example, rows = 2 means C5 is filled and C6 is empty.
            Assert.NotNull(Value("C" + (3 + rows)));
            Assert.Null(Value("C" + (4 + rows)));
            // The formula is recorded under the address of the cell that holds it.
            Assert.Equal(formula, TERibbon.myFormulasDict["B2"].formula);
        }

        [Fact]
        public void UnknownSymbolOrNoApiLeavesAMessageAndNoRows()
        {
            // An unknown symbol produces a message in B2 instead of a count.
            Sheet.Range["B2"].Formula = "=TEMrktsHist( \"historical\",\"NOPE:XX\", \"Symbol,Date,Close\", \"\", \"\", \"\", C3)";
            Assert.Equal("No data available", Value("B2"));
            string host = helperClass.host;
            // Port 1 on the loopback address makes the request fail. The finally block restores
            // the host so later tests reach the real service.
            helperClass.host = "http://127.0.0.1:1/";
            try
            {
                Sheet.Range["B2"].Formula = "=TERatingsHistorical(\"Chile,\", \"historical\", \"Country,Date\", C3)";
                Assert.Equal("Request failed", Value("B2"));
            }
            finally
            {
                helperClass.host = host;
            }
            // Neither failure writes any rows or registers the formula.
            Assert.Null(Value("C4"));
            Assert.Empty(TERibbon.myFormulasDict);
        }

        [Fact]
        public void EveryTypeAndFrequencyOfPickTimeIntervalFillsTheSheet()
        {
            // These are start dates for the frequencies that need one. Any other frequency keeps
            // the picker's default date.
            var starts = new Dictionary<string, DateTime> { ["Daily"] = DateTime.Today.AddDays(-9), ["Intraday"] = DateTime.Today.AddDays(-2), ["Historical"] = DateTime.Today.AddDays(-343) };
            foreach (JToken item in Api.Data["search"])
            {
                // This dialog is only built to read the frequencies it offers for this search
                // item.
                var frequencies = Field<ComboBox>(new PickTimeInterval(new List<JToken> { item }), "freqDropdown").Items.Cast<string>().ToList();
                string type = (string)item["type"];
                // The Historical frequency is skipped for the wb and comtrade types.
                foreach (var frequency in frequencies.Where(f => !(f == "Historical" && (type == "wb" || type == "comtrade"))))
                {
                    string what = type + " " + frequency;
                    ClearSheet();
                    var pick = new PickTimeInterval(new List<JToken> { item });
                    pick.Show();
                    Field<ComboBox>(pick, "freqDropdown").SelectedItem = frequency;
                    if (starts.ContainsKey(frequency)) Field<DateTimePicker>(pick, "dateTimePicker1").Value = starts[frequency];
                    Click(pick, "DataBtn_Click");
                    // Waits until the picker disposes itself after the button click. The label
                    // what identifies the failing type and frequency.
                    Pump(() => pick.IsDisposed, what);
                    Assert.EndsWith(", C3)", Formula("B2"));
                    Assert.True(Value("B2") is int n && n > 0, what + ": " + Formula("B2") + " gave " + Value("B2"));
                    Assert.NotNull(Value("C4"));
                }
            }
        }

        /// <summary>
        /// Skips formula evaluation. The rows go straight to TEPrint with C3 as the anchor and B2
        /// as the formula cell.
        /// </summary>
        private static void Print(string names, string rows, string formula)
        {
            ClearSheet();
            TERibbon.sheet = Sheet;
            new TEPrint(names, JArray.Parse(rows), Sheet.Range["C3"], formula, Sheet.Range["B2"]).PopulateData();
        }

        [Fact]
        public void ColumnNamesAndFormulaPickHowDatesAreRead()
        {
            // The same "05/01/2026" text is read day-first under the historical market formula. It
            // is read month-first under the intraday and ratings formulas.
            string row = "[{\"Symbol\":\"X\",\"Date\":\"05/01/2026\",\"Close\":1,\"Rating\":\"A\"}]";
            Print("Symbol,Date,Close", row, "=TEMrktsHist( \"historical\",\"X\", \"Symbol,Date,Close\", \"\", \"\", \"\", C3)");
            Assert.Equal(new DateTime(2026, 1, 5), Value("D4"));
            Print("Symbol,Date,Close", row, "=TEMrktsIntraday( \"intraday\",\"X\", \"Symbol,Date,Close\", \"\", \"\", C3)");
            Assert.Equal(new DateTime(2026, 5, 1), Value("D4"));
            Print("Symbol,Date,Rating", row, "=TERatingsHistorical(\"X\", \"historical\", \"Symbol,Date,Rating\", C3)");
            Assert.Equal(new DateTime(2026, 5, 1), Value("D4"));
            // Rating is a requested name, so it fills the third column.
            Assert.Equal("A", Value("E4"));
        }

        [Fact]
        public void NamesStartingWithDateTimeAreTransposedUnderSortedHeaders()
        {
            // When the names start with DateTime, the flat array is read in groups of three: the
            // date, then the other names in sorted order. That gives Country before Value, and the
            // date column gets no header in C3.
            Print("DateTime,Value,Country", "[\"2026-01-01\",\"US\",4.1,\"2026-02-01\",\"US\",4.3]", "");
            Assert.Equal(new object[] { null, "Country", "Value" }, new[] { "C3", "D3", "E3" }.Select(Value));
            Assert.Equal(new object[] { new DateTime(2026, 1, 1), "US", 4.1 }, new[] { "C4", "D4", "E4" }.Select(Value));
            Assert.Equal(new object[] { new DateTime(2026, 2, 1), "US", 4.3 }, new[] { "C5", "D5", "E5" }.Select(Value));
        }

        [Fact]
        public void HistoricalSortsByTwoColumnsAndCalendarByOne()
        {
            // fromHistorical sorts by the first column and then the second. Printing clears the
            // flag afterwards.
            string rows = "[{\"C\":\"Spain\",\"K\":\"GDP\"},{\"C\":\"France\",\"K\":\"Inflation\"},{\"C\":\"France\",\"K\":\"GDP\"}]";
            helperClass.fromHistorical = true;
            Print("C,K", rows, "");
            Assert.Equal(new object[] { "France", "GDP", "France", "Inflation", "Spain", "GDP" }, new[] { "C4", "D4", "C5", "D5", "C6", "D6" }.Select(Value));
            Assert.False(helperClass.fromHistorical);

            // fromCalendar sorts only by the first column, so the two France rows stay in their
            // input order, Inflation before GDP.
            helperClass.fromCalendar = true;
            Print("C,K", rows, "");
            Assert.Equal(new object[] { "France", "Inflation", "France", "GDP", "Spain", "GDP" }, new[] { "C4", "D4", "C5", "D5", "C6", "D6" }.Select(Value));
            Assert.False(helperClass.fromCalendar);
        }
    }
}
