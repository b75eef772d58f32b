/*
 * End-to-end tests that drive the add-in's dialogs through their private controls and handlers
 * against the local TEApiServer. Each test checks the formula written to the active cell B2 and
 * the line added to the history file, which starts with a source label, a bar, the formula and a
 * second bar. Where a handler awaits the API or queues a formula for later, the test pumps the
 * message loop until the expected state appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CYBERO.Tests
{
    public class DialogTests : AddInTest
    {
        [Fact]
        public void RibbonButtonsOpenTheirDialogsOnTheActiveCell()
        {
            var opened = new List<Type>();
            // Every button element in the ribbon XML is taken in document order and its onAction
            // method is called. Each call must open exactly one new form and set
            // TERibbon.cellRange to the active cell D4.
            foreach (var button in XDocument.Parse(helperClass.ribbon.GetCustomUI("Microsoft.Excel.Workbook")).Descendants().Where(e => e.Name.LocalName == "button"))
            {
                App.ActiveCell = Sheet.Range["D4"];
                var before = Application.OpenForms.Cast<Form>().ToList();
                helperClass.ribbon.GetType().GetMethod((string)button.Attribute("onAction")).Invoke(helperClass.ribbon, new object[] { null });
                var dialog = Application.OpenForms.Cast<Form>().Except(before).Single();
                opened.Add(dialog.GetType());
                Assert.Equal("D4", TERibbon.cellRange.Address[false, false]);
                dialog.Close();
            }
            // The expected types follow the order of the buttons in the XML, so reordering the
            // ribbon changes this list.
            Assert.Equal(new[] { typeof(SearchEngine), typeof(ratingsFrm), typeof(moreData_historical), typeof(Historic) }, opened);
        }

        [Fact]
        public void RatingsFindsCountriesByNameOrContinentAndWritesItsFormula()
        {
            var form = Open<ratingsFrm>("OnRatings");
            var search = Field<TextBox>(form, "countrySearch");
            var countries = Field<ListBox>(form, "countryListBx");
            var selected = Field<ListBox>(form, "selectedCountryListBx");

            // Setting the text runs the filter: a continent name lists that continent's countries
            // from helperClass.continents, and "bra" leaves only Brazil.
            search.Text = "europe";
            Assert.Equal(helperClass.continents["Europe"], countries.Items.Cast<string>());
            countries.SetSelected(countries.Items.IndexOf("France"), true);
            Click(form, "addBtn_Click");
            search.Text = "bra";
            Assert.Equal(new[] { "Brazil" }, countries.Items.Cast<string>());
            // No row is selected here, yet the later assertion requires Brazil in the chosen list,
            // so a lone match is added without a selection.
            Click(form, "addBtn_Click");
            search.Text = "chi";
            countries.SetSelected(countries.Items.IndexOf("China"), true);
            Click(form, "addBtn_Click");
            selected.SetSelected(selected.Items.IndexOf("China"), true);
            Click(form, "removeBtn_Click");
            // Brazil was added after France but is expected first, so the chosen list must come
            // out in alphabetical order.
            Assert.Equal(new[] { "Brazil", "France" }, selected.Items.Cast<string>());

            Click(form, "ratingsOkBtn_Click");
            // The OK handler writes the formula later rather than before it returns, so the test
            // waits until B2 holds one.
            Pump(() => Formula("B2") != "", "the formula");
            // Each country is followed by a comma, and the reference C3 lies one row down and one
            // column right of B2, where the data will start.
            string formula = "=TERatingsHistorical(\"Brazil,France,\", \"historical\", \"Country,Date,Agency,Rating,Outlook\", C3)";
            Assert.Equal(formula, Formula("B2"));
            Assert.StartsWith("Ratings Historical|" + formula + "|", History().Single());
        }

        [Fact]
        public void FredFillsCountiesFromTheApiAndWritesItsFormula()
        {
            var form = Open<moreData_historical>("OnFred");
            var counties = Field<ComboBox>(form, "countyCombo");
            Field<ComboBox>(form, "statesCombo").SelectedItem = "New York";
            // Choosing a state makes the dialog load that state's counties from the API; "All"
            // comes first, ahead of the counties the server returns.
            Pump(() => counties.Items.Count > 0, "the counties");
            Assert.Equal(new[] { "All", "Kings", "New York" }, counties.Items.Cast<string>());

            counties.SelectedItem = "Kings";
            Click(form, "btnOk_Click");
            // The county is not "All" and the ticker is empty, so TEFunctions.TEFred takes its
            // county route for this formula.
            string formula = "=TEFred( \"New York\",\"Kings\",\"Symbol,Title,State,County,LatestValue,LatestValueDate,Frequency\", \"\", C3)";
            Assert.Equal(formula, Formula("B2"));
            Assert.StartsWith("TEFred|" + formula + "|", History().Single());
        }

        [Fact]
        public void SearchLeadsToPickTimeIntervalWhichWritesItsFormula()
        {
            var search = Open<SearchEngine>("OnSearch");
            var results = Field<ListView>(search, "resultsList");
            Field<TextBox>(search, "searchBox").Text = "EUR/USD";
            Click(search, "searchBtn_Click");
            // The first search must show its single row before the second search starts; a count
            // of exactly two afterwards shows the list was emptied and refilled, not added to.
            Pump(() => results.Items.Count == 1, "the result for EUR/USD");
            Field<TextBox>(search, "searchBox").Text = "apple";
            Click(search, "searchBtn_Click");
            Pump(() => results.Items.Count == 2, "the results");
            Assert.Equal(new[] { "Apple", "Apple EPS" }, results.Items.Cast<ListViewItem>().Select(i => i.Text));

            results.Items[0].Selected = true;
            Click(search, "okBtn_Click");
            var pick = Application.OpenForms.OfType<PickTimeInterval>().Single();
            Click(pick, "DataBtn_Click");
            Pump(() => Formula("B2") != "", "the formula");
            // No settings were changed, so the defaults give a start date seven days before today,
            // an empty end date and historical data for AAPL:US.
            string formula = "=TEMrktsHist( \"historical\",\"AAPL:US\", \"Symbol,Date,Open,High,Low,Close\", \"" + DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd") + "\", \"\", \"\", C3)";
            Assert.Equal(formula, Formula("B2"));
            // B2 holds the row count returned by Fetch; the server moves its dates up to today, so
            // last week has rows.
            Assert.True(Value("B2") is int n && n > 0, formula + " gave " + Value("B2"));
            Assert.StartsWith("Search equity|" + formula + "|", History().Single());
        }

        [Fact]
        public void IntradayKeepsToAWeekBeforeTheChosenEndAndUnhandledChoicesLeaveTheCell()
        {
            // The dialog is built directly from the first equity item in the server's search data.
            var pick = new PickTimeInterval(new List<JToken> { Api.Data["search"].First(i => (string)i["type"] == "equity") });
            pick.Show();
            Field<ComboBox>(pick, "freqDropdown").SelectedItem = "Intraday";
            Field<DateTimePicker>(pick, "dateTimePicker1").Value = DateTime.Today.AddDays(-10);
            Field<CheckBox>(pick, "all_data_checkbox").Checked = true;
            Click(pick, "DataBtn_Click");
            var label = Field<Label>(pick, "label3");
            Pump(() => label.Text != "", "the message");
            // A start ten days back is beyond one week for Intraday, so only the message is shown
            // and B2 stays empty.
            Assert.Equal("Intraday is limited to 1-Week", label.Text);
            Assert.Equal("", Formula("B2"));

            Field<DateTimePicker>(pick, "dateTimePicker2").Value = DateTime.Today.AddDays(-5);
            Click(pick, "DataBtn_Click");
            Pump(() => pick.IsDisposed, "the formula");
            // With the end five days back the request is accepted, the dialog closes itself, and
            // the last date argument is that end date with a 00:00 time.
            Assert.EndsWith("\"" + DateTime.Today.AddDays(-5).ToString("yyyy-MM-dd") + " 00:00\", C3)", Formula("B2"));

            var wb = new PickTimeInterval(new List<JToken> { Api.Data["search"].First(i => (string)i["type"] == "wb") });
            wb.Show();
            Click(wb, "DataBtn_Click");
            Pump(() => Field<Label>(wb, "label3").Text != "", "the message");
            Assert.Equal("Historical is not available", Field<Label>(wb, "label3").Text);
            // For the wb item only the message appears, and B2 still holds the intraday formula
            // written just before.
            Assert.StartsWith("=TEMrktsIntraday(", Formula("B2"));
        }

        [Fact]
        public void HistoryListsFiltersAndRunsAFormulaOneRowAboveItsCell()
        {
            // Two entries are recorded directly, so the dialog opens with a known list.
            updateHistoric.updateHistoricFile("=TEFred( \"Texas\",\"\",\"Symbol,Title\", \"\", C3)", "TEFred");
            string ratings = "=TERatingsHistorical(\"Chile,\", \"historical\", \"Country,Date,Agency,Rating,Outlook\", F8)";
            updateHistoric.updateHistoricFile(ratings, "Ratings Historical");
            var history = Open<Historic>("OnHistory");
            var list = Field<ListView>(history, "listView1");
            Assert.Equal(2, list.Items.Count);

            // The lowercase text "chile" leaves only the ratings entry, whose formula names Chile.
            Field<TextBox>(history, "cntryTextBox").Text = "chile";
            Assert.Equal("Ratings Historical", list.Items.Cast<ListViewItem>().Single().Text);
            list.Items[0].Selected = true;
            Assert.Equal(ratings, Field<TextBox>(history, "textBox1").Text);

            // Running writes the formula one row above its reference, F7 for F8, and adds a third
            // history line.
            Click(history, "btnRun_Click");
            Assert.Equal(ratings, Formula("F7"));
            Assert.Equal(3, History().Length);

            history = Open<Historic>("OnHistory");
            // With the reference moved into another sheet, running changes neither F7 nor the
            // history.
            Field<TextBox>(history, "textBox1").Text = ratings.Replace("F8", "Sheet2!C3");
            Click(history, "btnRun_Click");
            Assert.Equal(ratings, Formula("F7"));
            Assert.Equal(3, History().Length);
        }

        [Fact]
        public void HistoryDeletesOneRecordOrAll()
        {
            // Three entries share one formula and differ only in their labels.
            foreach (var source in new[] { "first", "second", "third" }) updateHistoric.updateHistoricFile("=TEFred( \"Texas\",\"\",\"Symbol\", \"\", C3)", source);
            var history = Open<Historic>("OnHistory");
            var list = Field<ListView>(history, "listView1");
            Field<TextBox>(history, "cntryTextBox").Text = "second";
            list.Items[0].Selected = true;
            list.FocusedItem = list.Items[0];
            Click(history, "btnDelSingle_Click");
            // Only the "second" line is removed; the other two keep their order in the file.
            Assert.Equal(new[] { "first", "third" }, History().Select(l => l.Split('|')[0]));
            Field<TextBox>(history, "cntryTextBox").Text = "";
            // Clearing the filter lists the two remaining entries.
            Assert.Equal(2, list.Items.Count);

            updateHistoric.clearHistoricFile();
            Assert.Empty(History());
        }

        [Fact]
        public void ANewerVersionOnTheApiShowsUpgradeFrm()
        {
            // A higher version in the server's data makes the ratings OK path show upgradeFrm; the
            // finally block restores it because the server and its data are shared by all tests.
            Api.Data["version"]["version"] = "99.0.0.0";
            try
            {
                var form = Open<ratingsFrm>("OnRatings");
                Field<TextBox>(form, "countrySearch").Text = "bra";
                Click(form, "addBtn_Click");
                Click(form, "ratingsOkBtn_Click");
                Pump(() => Application.OpenForms.OfType<upgradeFrm>().Any(), "upgradeFrm");
                var upgrade = Application.OpenForms.OfType<upgradeFrm>().Single();
                var message = upgrade.Controls.OfType<Label>().Single();
                // The label must be sized to its text and lie wholly inside the form's client
                // area.
                Assert.True(message.Size == message.PreferredSize && upgrade.ClientRectangle.Contains(message.Bounds), "the message is cut off: " + message.Bounds + " in " + upgrade.ClientSize);
            }
            finally
            {
                Api.Data["version"]["version"] = "1.0.0.0";
            }
        }
    }
}
