/*
 * A dialog that sends the trimmed text to the API's search route, lists each returned item's
 * title, type and frequency, and on OK opens PickTimeInterval with the chosen items before closing
 * itself. The results list and the ListView rows are filled in the same loop, so each row's index
 * is also the index of its JSON item; a new search or a failed one empties both.
 */
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;

namespace CYBERO
{
    /// <summary>Searches the API and opens PickTimeInterval with the picked results.</summary>
    public class SearchEngine : Form
    {
        public static Logger log = LogManager.GetCurrentClassLogger();

        private readonly List<JToken> results = new List<JToken>();
        private TextBox searchBox;
        private Button searchBtn;
        private ListView resultsList;
        private Button okBtn;
        private Button cancelBtn;

        public SearchEngine()
        {
            InitializeComponent();
            CenterToScreen();
        }

        private async void searchBtn_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(searchBox.Text))
            {
                MessageBox.Show("Please type something to search for.");
                return;
            }
            try
            {
                using (var wc = new HttpClient())
                {
                    // Escaping keeps the whole term in one path segment, so EUR/USD is sent as
                    // EUR%2FUSD rather than as two segments.
                    var json = await wc.GetStringAsync(helperClass.host + "search/" + Uri.EscapeDataString(searchBox.Text.Trim()) + "?c=YOUR_API_KEY&excel=" + loginForm.excelVersion);
                    results.Clear();
                    resultsList.Items.Clear();
                    // An item without title, type or frequency throws here and goes to the catch,
                    // which empties the lists even if some rows were already added.
                    foreach (var item in JArray.Parse(json))
                    {
                        results.Add(item);
                        resultsList.Items.Add(new ListViewItem(new[] { item["title"].ToString(), item["type"].ToString(), item["frequency"].ToString() }));
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged; the user sees an empty list and no message.
                log.Error(ex);
                results.Clear();
                resultsList.Items.Clear();
            }
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            // Row indexes map straight into results because both were filled in one loop; a
            // double-click in the list also comes here.
            var picked = resultsList.SelectedIndices.Cast<int>().Select(i => results[i]).ToList();
            if (picked.Count == 0)
            {
                MessageBox.Show("Please select at least one result first.");
                return;
            }
            new PickTimeInterval(picked).Show();
            Close();
        }

        private void InitializeComponent()
        {
            searchBox = new TextBox { Font = new Font("Microsoft JhengHei", 9.75f), Location = new Point(12, 15), Size = new Size(440, 25) };
            searchBtn = new Button { Text = "Search", Location = new Point(460, 12), Size = new Size(100, 31), BackColor = Color.White, FlatStyle = FlatStyle.Flat };
            resultsList = new ListView { Location = new Point(12, 50), Size = new Size(548, 300), View = View.Details, FullRowSelect = true, MultiSelect = true, GridLines = true };
            resultsList.Columns.Add("Title", 330);
            resultsList.Columns.Add("Type", 100);
            resultsList.Columns.Add("Frequency", 100);
            cancelBtn = new Button { Text = "Cancel", Location = new Point(12, 360), Size = new Size(100, 31), BackColor = Color.White, FlatStyle = FlatStyle.Flat };
            okBtn = new Button { Text = "OK", Location = new Point(460, 360), Size = new Size(100, 31), BackColor = Color.ForestGreen, ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            searchBtn.Click += searchBtn_Click;
            okBtn.Click += okBtn_Click;
            cancelBtn.Click += (s, e) => Close();
            resultsList.MouseDoubleClick += (s, e) => okBtn_Click(s, e);
            Controls.AddRange(new Control[] { searchBox, searchBtn, resultsList, cancelBtn, okBtn });
            AcceptButton = searchBtn;
            BackColor = Color.WhiteSmoke;
            ClientSize = new Size(572, 403);
            Font = new Font("Microsoft JhengHei", 9.75f);
            ShowIcon = false;
            Text = "Search";
        }
    }
}
