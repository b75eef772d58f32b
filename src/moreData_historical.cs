/*
 * A two-step dialog that builds a TEFred worksheet formula and writes it into the cell held by
 * TERibbon.cellRange. The first panel takes either a state and county or a symbol. Picking a state
 * fetches that state's counties over HTTP into the static Tickers list, which then refills
 * countyCombo. Next checks the choice and switches to the second panel, where columns are ticked.
 * OK then assembles the formula, passes it to updateHistoric, writes it to the cell and closes the
 * form.
 */
using ExcelDna.Integration;
using Newtonsoft.Json.Linq;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CYBERO
{
    public class moreData_historical : Form
    {
        public static Microsoft.Office.Interop.Excel.Application app = (Microsoft.Office.Interop.Excel.Application)ExcelDnaUtil.Application;
        public static Microsoft.Office.Interop.Excel.Worksheet sheet;
        public static Microsoft.Office.Interop.Excel.Range cellRange;
        private List<string> AutoCompleteList;
        /// <summary>
        /// Static, so it is shared by every instance of this form; the constructor clears it, so a
        /// new dialog never shows counties from an earlier one.
        /// </summary>
        public static List<Ticker> Tickers = new List<Ticker>();
        public static List<Ticker> TickersSelected = new List<Ticker>();
        private NLog.Logger log = LogManager.GetCurrentClassLogger();

        public moreData_historical()
        {
            this.InitializeComponent();
            try
            {
                // Any exception thrown while filling the controls is logged and the dialog still
                // opens, possibly half filled.
                this.activeCellPositionBox.Text = helperClass.RangeAddress();

                // Inserting at index i on an empty list keeps the items in array order.
                for (var i = 0; i < helperClass.states.Length; i++) this.statesCombo.Items.Insert(i, helperClass.states[i]);

                for (var i = 0; i < helperClass.fredSnapshotColumns.Length; i++)
                {
                    this.columnsListBox.Items.Insert(i, helperClass.fredSnapshotColumns[i]);
                    // Every column starts ticked except "URL".
                    if (helperClass.fredSnapshotColumns[i] != "URL")
                        this.columnsListBox.SetItemChecked(i, true);
                }

                Tickers.Clear();
                TickersSelected.Clear();
            }
            catch (Exception ex)
            {
                this.log.Error(ex);
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this.panel1.Visible = true;
            this.panel2.Visible = false;
        }

        /// <summary>
        /// Fills Tickers from a JSON array of objects and refreshes the county list. Only the part
        /// of the URL before '?' is logged, so the query string stays out of the log.
        /// </summary>
        private async Task populateAsync(string url)
        {
            try
            {
                this.log.Trace(url.Split('?')[0]);
                using (var wc = new HttpClient())
                {
                    var json = await wc.GetStringAsync(url);
                    var jsonObject = JArray.Parse(json);
                    this.log.Trace(jsonObject.Count);
                    Tickers.Clear();
                    if (jsonObject.Count > 0)
                    {
                        for (var i = 0; i < jsonObject.Count; i++)
                        {
                            var ticker = new Ticker();
                            // Each row's "county" value is copied into both Country and Title.
                            ticker.Country = jsonObject[i]["county"].ToString();
                            ticker.Title = jsonObject[i]["county"].ToString();
                            Tickers.Add(ticker);
                        }
                    }
                    else
                    {
                        // An empty array adds one placeholder whose Country is "null", so the
                        // county list shows "All" and "null" rather than nothing.
                        var ticker = new Ticker();
                        ticker.Symbol = "null";
                        ticker.Category = "No data available";
                        ticker.Country = "null";
                        Tickers.Add(ticker);
                    }

                    // Both branches above add at least one ticker, so this always calls
                    // UpdateAvailableCounties.
                    if (Tickers.Count > 0) this.UpdateAvailableCounties();
                }
            }
            catch (Exception ex)
            {
                this.log.Info("url2 = " + url.Split('?')[0]);
                this.log.Error(ex);
                // On failure the list is emptied without an "All" entry, and SelectedIndex becomes
                // -1.
                this.countyCombo.Items.Clear();
            }
        }

        private void UpdateAvailableCounties()
        {
            try
            {
                this.log.Trace("Update Available Counties");
                if (Tickers.Count > 0)
                {
                    this.countyCombo.Items.Clear();
                    // Distinct keeps the first occurrence of each name in order; for Country
                    // values A, B, A the items become All, A, B once "All" is inserted below.
                    var counties = Tickers.Select(o => o.Country).Distinct().ToList();
                    foreach (var county in counties) this.countyCombo.Items.Add(county);
                }
                else
                {
                    this.countyCombo.Items.Clear();
                }

                this.countyCombo.Items.Insert(0, "All");
                // Selecting index 0 raises countyCombo_SelectedIndexChanged, which does nothing.
                this.countyCombo.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                this.log.Error(ex.Message);
            }
        }

        private void nextButton_Click(object sender, EventArgs e)
        {
            this.log.Trace("More Data Next Button Pressed");
            // At least one of a state, a county or a non-empty symbol must be given.
            if (this.statesCombo.SelectedIndex == -1 && this.countyCombo.SelectedIndex == -1 && this.symbolTextBox.Text == "")
            {
                MessageBox.Show("Please select a choose at least state, county or symbol", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (this.symbolTextBox.Text != "")
                if (this.statesCombo.SelectedIndex != -1 || this.countyCombo.SelectedIndex != -1)
                {
                    MessageBox.Show("Please choose either state, county or symbol", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

            this.panel2.Visible = true;
            this.panel1.Visible = false;
        }

        private void panel2_Paint(object sender, PaintEventArgs e)
        {
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.log.Info("%%%%%%%%%%%%%%");
            string formula;
            string ticker = "";
            string state = "";
            string county = "";
            if (this.statesCombo.SelectedIndex != -1) state = this.statesCombo.SelectedItem.ToString();
            if (this.countyCombo.SelectedIndex != -1) county = this.countyCombo.SelectedItem.ToString();
            if (this.symbolTextBox.Text != "") ticker = this.symbolTextBox.Text;
            // A state of "All" drops the county. A county of "All" under a specific state is
            // passed through as the text "All".
            if (state == "All") county = "";
            this.log.Trace("Fetching Fred Data");
            // The first four arguments are quoted strings and the last is an unquoted relative A1
            // reference taken from item [2,2] of the range CellAddress returns. For example, state
            // "X", county "All", columns Title and ID, no symbol and a cell B2 give =TEFred(
            // "X","All","Title,ID", "", B2).
            formula = string.Format("=TEFred( \"{0}\",\"{1}\",\"{2}\", \"{3}\", {4})", state, county, string.Join(",", sharedFunctions.getColumns(this.columnsListBox)), ticker, helperClass.CellAddress(helperClass.RangeAddress())[2, 2].Address[false, false, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1]);
            this.log.Info(formula);
            // The formula is recorded before it is assigned to the cell.
            updateHistoric.updateHistoricFile(formula, "TEFred");
            // Writes to TERibbon's static cellRange, not to this class's own cellRange field.
            TERibbon.cellRange.Formula = formula;
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnBack_Click_1(object sender, EventArgs e)
        {
            this.panel1.Visible = true;
            this.panel2.Visible = false;
        }

        private async void statesCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // "All" skips the fetch, so countyCombo keeps whatever it held before.
            if (this.statesCombo.SelectedItem.ToString() == "All") return;
            // The query carries the Excel version from loginForm.
            var url = helperClass.host + "fred/counties/" + this.statesCombo.SelectedItem.ToString() + "?c=YOUR_API_KEY&excel=" + loginForm.excelVersion;
            this.log.Info(url.Split('?')[0]);
            // populateAsync catches its own exceptions, so this async void handler does not
            // rethrow them.
            await this.populateAsync(url);
        }

        /// <summary>
        /// Turns on state and county mode. Unchecking it without checking checkBox2 switches the
        /// inputs to symbol mode while both boxes stay unchecked.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox1.Checked)
            {
                this.symbolTextBox.Enabled = false;
                this.countyCombo.Enabled = true;
                this.statesCombo.Enabled = true;
                // Unchecking checkBox2 runs its handler, whose else branch enables the same
                // controls as the lines above, so the result stays consistent.
                this.checkBox2.Checked = false;
            }
            else
            {
                this.symbolTextBox.Enabled = true;
                this.countyCombo.Enabled = false;
                this.statesCombo.Enabled = false;
            }
        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox2.Checked)
            {
                this.symbolTextBox.Enabled = true;
                this.statesCombo.Enabled = false;
                this.countyCombo.Enabled = false;
                // The reverse case: checkBox1's else branch sets the same enabled states as this
                // branch.
                this.checkBox1.Checked = false;
            }
            else
            {
                this.symbolTextBox.Enabled = false;
                this.statesCombo.Enabled = true;
                this.countyCombo.Enabled = true;
            }
        }

        private void panel1_Paint(object sender, PaintEventArgs e)
        {
        }

        private void countyCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null) this.components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button nextButton;
        /// <summary>
        /// panel1 and panel2 share one location; the Next and Back handlers toggle their Visible
        /// properties to switch between the steps.
        /// </summary>
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private TableLayoutPanel tableLayoutPanel4;
        private Button btnOk;
        private Label label6;
        private Button btnBack;
        private CheckedListBox columnsListBox;
        private TableLayoutPanel tableLayoutPanel5;
        private TextBox activeCellPositionBox;
        private Label label5;
        private System.Windows.Forms.ComboBox statesCombo;
        private System.Windows.Forms.ComboBox countyCombo;
        /// <summary>
        /// Starts checked while symbolTextBox starts disabled, so the form opens in state and
        /// county mode.
        /// </summary>
        private CheckBox checkBox1;
        private Panel panel3;
        private System.Windows.Forms.TextBox symbolTextBox;
        private CheckBox checkBox2;
        private Panel panel4;

        /// <summary> 
        /// Method for Windows Form Designer support - do not modify
        /// the contents of this method with the Code Editor.
        /// </summary>
        private void InitializeComponent()
        {
            label2 = new Label();
            label1 = new Label();
            statesCombo = new ComboBox();
            countyCombo = new ComboBox();
            nextButton = new Button();
            cancelButton = new Button();
            panel2 = new Panel();
            tableLayoutPanel4 = new TableLayoutPanel();
            btnOk = new Button();
            label6 = new Label();
            btnBack = new Button();
            columnsListBox = new CheckedListBox();
            tableLayoutPanel5 = new TableLayoutPanel();
            activeCellPositionBox = new TextBox();
            label5 = new Label();
            panel1 = new Panel();
            panel4 = new Panel();
            checkBox1 = new CheckBox();
            panel3 = new Panel();
            symbolTextBox = new TextBox();
            checkBox2 = new CheckBox();
            panel2.SuspendLayout();
            tableLayoutPanel4.SuspendLayout();
            tableLayoutPanel5.SuspendLayout();
            panel1.SuspendLayout();
            panel4.SuspendLayout();
            panel3.SuspendLayout();
            SuspendLayout();
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.None;
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F);
            label2.Location = new System.Drawing.Point(439, 34);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(53, 17);
            label2.TabIndex = 1;
            label2.Text = "County";
            label2.TextAlign = ContentAlignment.MiddleCenter;

            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.None;
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F);
            label1.Location = new System.Drawing.Point(169, 34);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(39, 17);
            label1.TabIndex = 0;
            label1.Text = "State";
            label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // statesCombo
            // 
            statesCombo.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
            statesCombo.Cursor = Cursors.Default;
            statesCombo.DropDownWidth = 200;
            statesCombo.FlatStyle = FlatStyle.Flat;
            statesCombo.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F);
            statesCombo.FormattingEnabled = true;
            statesCombo.Location = new System.Drawing.Point(172, 56);
            statesCombo.Margin = new Padding(3, 4, 3, 4);
            statesCombo.Name = "statesCombo";
            statesCombo.Size = new System.Drawing.Size(235, 25);
            statesCombo.TabIndex = 12;
            statesCombo.SelectedIndexChanged += statesCombo_SelectedIndexChanged;
            // 
            // countyCombo
            // 
            countyCombo.Anchor = AnchorStyles.None;
            countyCombo.Cursor = Cursors.Default;
            countyCombo.DropDownWidth = 200;
            countyCombo.FlatStyle = FlatStyle.Flat;
            countyCombo.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F);
            countyCombo.FormattingEnabled = true;
            countyCombo.Location = new System.Drawing.Point(442, 55);
            countyCombo.Margin = new Padding(3, 4, 3, 4);
            countyCombo.Name = "countyCombo";
            countyCombo.Size = new System.Drawing.Size(235, 25);
            countyCombo.TabIndex = 13;
            countyCombo.SelectedIndexChanged += countyCombo_SelectedIndexChanged;
            // 
            // nextButton
            // 
            nextButton.BackColor = Color.ForestGreen;
            nextButton.FlatStyle = FlatStyle.Flat;
            nextButton.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F, FontStyle.Bold);
            nextButton.ForeColor = Color.White;
            nextButton.Location = new System.Drawing.Point(457, 225);
            nextButton.Margin = new Padding(4, 5, 4, 5);
            nextButton.Name = "nextButton";
            nextButton.Size = new System.Drawing.Size(235, 45);
            nextButton.TabIndex = 9;
            nextButton.Text = "Next";
            nextButton.UseVisualStyleBackColor = false;
            nextButton.Click += nextButton_Click;
            // 
            // cancelButton
            // 
            cancelButton.BackColor = Color.White;
            cancelButton.FlatStyle = FlatStyle.Flat;
            cancelButton.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F);
            cancelButton.Location = new System.Drawing.Point(18, 225);
            cancelButton.Margin = new Padding(4, 5, 4, 5);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new System.Drawing.Size(235, 45);
            cancelButton.TabIndex = 8;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = false;
            cancelButton.Click += cancelButton_Click;
            // 
            // panel2
            // 
            panel2.BackColor = Color.WhiteSmoke;
            panel2.Controls.Add(tableLayoutPanel4);
            panel2.Location = new System.Drawing.Point(18, 11);
            panel2.Margin = new Padding(3, 4, 3, 4);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(744, 318);
            panel2.TabIndex = 1;
            panel2.Paint += panel2_Paint;
            // 
            // tableLayoutPanel4
            // 
            tableLayoutPanel4.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel4.ColumnCount = 2;
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel4.Controls.Add(btnOk, 1, 2);
            tableLayoutPanel4.Controls.Add(label6, 0, 0);
            tableLayoutPanel4.Controls.Add(btnBack, 0, 2);
            tableLayoutPanel4.Controls.Add(columnsListBox, 0, 1);
            tableLayoutPanel4.Controls.Add(tableLayoutPanel5, 1, 1);
            tableLayoutPanel4.Location = new System.Drawing.Point(18, 8);
            tableLayoutPanel4.Margin = new Padding(3, 4, 3, 4);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            tableLayoutPanel4.RowCount = 3;
            tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 10.27668F));
            tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 69.16996F));
            tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 20.55336F));
            tableLayoutPanel4.Size = new System.Drawing.Size(723, 287);
            tableLayoutPanel4.TabIndex = 46;
            // 
            // btnOk
            // 
            btnOk.Anchor = AnchorStyles.None;
            btnOk.BackColor = Color.ForestGreen;
            btnOk.FlatAppearance.BorderSize = 0;
            btnOk.FlatStyle = FlatStyle.Flat;
            btnOk.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnOk.ForeColor = Color.White;
            btnOk.Location = new System.Drawing.Point(457, 231);
            btnOk.Margin = new Padding(3, 4, 3, 4);
            btnOk.Name = "btnOk";
            btnOk.Size = new System.Drawing.Size(169, 51);
            btnOk.TabIndex = 21;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = false;
            btnOk.Click += btnOk_Click;
            // 
            // label6
            // 
            label6.Anchor = AnchorStyles.None;
            label6.AutoSize = true;
            label6.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label6.Location = new System.Drawing.Point(123, 6);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(115, 17);
            label6.TabIndex = 19;
            label6.Text = "Selected Columns";
            // 
            // btnBack
            // 
            btnBack.Anchor = AnchorStyles.None;
            btnBack.BackColor = Color.White;
            btnBack.FlatAppearance.BorderSize = 0;
            btnBack.FlatStyle = FlatStyle.Flat;
            btnBack.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnBack.Location = new System.Drawing.Point(96, 231);
            btnBack.Margin = new Padding(3, 4, 3, 4);
            btnBack.Name = "btnBack";
            btnBack.Size = new System.Drawing.Size(169, 51);
            btnBack.TabIndex = 20;
            btnBack.Text = "Back";
            btnBack.UseVisualStyleBackColor = false;
            btnBack.Click += btnBack_Click_1;
            // 
            // columnsListBox
            // 
            columnsListBox.Anchor = AnchorStyles.None;
            columnsListBox.BorderStyle = BorderStyle.None;
            columnsListBox.CheckOnClick = true;
            columnsListBox.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            columnsListBox.FormattingEnabled = true;
            columnsListBox.Location = new System.Drawing.Point(3, 48);
            columnsListBox.Margin = new Padding(3, 4, 3, 4);
            columnsListBox.Name = "columnsListBox";
            columnsListBox.Size = new System.Drawing.Size(355, 160);
            columnsListBox.TabIndex = 18;

            // 
            // tableLayoutPanel5
            // 
            tableLayoutPanel5.ColumnCount = 1;
            tableLayoutPanel5.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel5.Controls.Add(activeCellPositionBox, 0, 1);
            tableLayoutPanel5.Controls.Add(label5, 0, 0);
            tableLayoutPanel5.Location = new System.Drawing.Point(364, 33);
            tableLayoutPanel5.Margin = new Padding(3, 4, 3, 4);
            tableLayoutPanel5.Name = "tableLayoutPanel5";
            tableLayoutPanel5.RowCount = 3;
            tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Percent, 15.95442F));
            tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Percent, 12.82051F));
            tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Percent, 39.60114F));
            tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            tableLayoutPanel5.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            tableLayoutPanel5.Size = new System.Drawing.Size(356, 187);
            tableLayoutPanel5.TabIndex = 45;
            // 
            // activeCellPositionBox
            // 
            activeCellPositionBox.Anchor = AnchorStyles.None;
            activeCellPositionBox.BorderStyle = BorderStyle.None;
            activeCellPositionBox.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            activeCellPositionBox.Location = new System.Drawing.Point(3, 51);
            activeCellPositionBox.Margin = new Padding(3, 4, 3, 4);
            activeCellPositionBox.Name = "activeCellPositionBox";
            activeCellPositionBox.Size = new System.Drawing.Size(350, 18);
            activeCellPositionBox.TabIndex = 16;
            activeCellPositionBox.TextAlign = HorizontalAlignment.Center;
            // 
            // label5
            // 
            label5.Anchor = AnchorStyles.None;
            label5.AutoSize = true;
            label5.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label5.Location = new System.Drawing.Point(136, 13);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(83, 17);
            label5.TabIndex = 17;
            label5.Text = "Formula Cell";
            // 
            // panel1
            // 
            panel1.BackColor = Color.WhiteSmoke;
            panel1.Controls.Add(panel4);
            panel1.Controls.Add(panel3);
            panel1.Controls.Add(nextButton);
            panel1.Controls.Add(cancelButton);
            panel1.Location = new System.Drawing.Point(18, 11);
            panel1.Margin = new Padding(3, 4, 3, 4);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(737, 290);
            panel1.TabIndex = 0;
            panel1.Paint += panel1_Paint;
            // 
            // panel4
            // 
            panel4.BorderStyle = BorderStyle.Fixed3D;
            panel4.Controls.Add(label2);
            panel4.Controls.Add(label1);
            panel4.Controls.Add(checkBox1);
            panel4.Controls.Add(statesCombo);
            panel4.Controls.Add(countyCombo);
            panel4.Location = new System.Drawing.Point(3, 3);
            panel4.Name = "panel4";
            panel4.Size = new System.Drawing.Size(710, 108);
            panel4.TabIndex = 18;
            // 
            // checkBox1
            // 
            checkBox1.AutoSize = true;
            checkBox1.Checked = true;
            checkBox1.CheckState = CheckState.Checked;
            checkBox1.Cursor = Cursors.Default;
            checkBox1.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F);
            checkBox1.Location = new System.Drawing.Point(13, 33);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new System.Drawing.Size(132, 21);
            checkBox1.TabIndex = 15;
            checkBox1.Text = "State and County";
            checkBox1.UseVisualStyleBackColor = true;
            checkBox1.CheckedChanged += checkBox1_CheckedChanged;
            // 
            // panel3
            // 
            panel3.BorderStyle = BorderStyle.Fixed3D;
            panel3.Controls.Add(symbolTextBox);
            panel3.Controls.Add(checkBox2);
            panel3.Location = new System.Drawing.Point(3, 127);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(710, 79);
            panel3.TabIndex = 17;
            // 
            // symbolTextBox
            // 
            symbolTextBox.Enabled = false;
            symbolTextBox.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F);
            symbolTextBox.Location = new System.Drawing.Point(172, 27);
            symbolTextBox.Margin = new Padding(3, 4, 3, 4);
            symbolTextBox.Name = "symbolTextBox";
            symbolTextBox.Size = new System.Drawing.Size(506, 25);
            symbolTextBox.TabIndex = 14;
            // 
            // checkBox2
            // 
            checkBox2.AutoSize = true;
            checkBox2.Font = new System.Drawing.Font("Microsoft JhengHei", 9.75F);
            checkBox2.Location = new System.Drawing.Point(16, 29);
            checkBox2.Name = "checkBox2";
            checkBox2.Size = new System.Drawing.Size(72, 21);
            checkBox2.TabIndex = 16;
            checkBox2.Text = "Symbol";
            checkBox2.UseVisualStyleBackColor = true;
            checkBox2.CheckedChanged += checkBox2_CheckedChanged;
            // 
            // moreData_historical
            // 
            AutoScaleDimensions = new SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.WhiteSmoke;
            ClientSize = new Size(767, 335);
            Controls.Add(panel1);
            Controls.Add(panel2);
            Font = new Font("Microsoft Sans Serif", 9.75F);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Margin = new Padding(3, 4, 3, 4);
            Name = "moreData_historical";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Fred";
            panel2.ResumeLayout(false);
            tableLayoutPanel4.ResumeLayout(false);
            tableLayoutPanel4.PerformLayout();
            tableLayoutPanel5.ResumeLayout(false);
            tableLayoutPanel5.PerformLayout();
            panel1.ResumeLayout(false);
            panel4.ResumeLayout(false);
            panel4.PerformLayout();
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            ResumeLayout(false);

        }

        #endregion
    }
}
