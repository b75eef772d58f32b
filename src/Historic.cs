/*
 * Windows Forms dialog for an Excel-DNA add-in that shows formula history stored as pipe-delimited
 * lines in FormulaHistoric.txt beside the application, and lets the user filter, edit, re-run or
 * delete entries. On load, getDataFromTXT fills _allHistoric with raw lines, and ReinitList parses
 * them into historicStruct and the list view. Selecting a row copies its formula into textBox1.
 * Run then writes that formula to the active sheet, one row above the cell named by the formula's
 * last argument. History state is static, so it is shared by every instance and kept between
 * openings of the form.
 */
using ExcelDna.Integration;
using NLog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;
using Range = Microsoft.Office.Interop.Excel.Range;
using System.Drawing;

namespace CYBERO
{
    public class Historic : Form
    {
        public static Logger log = LogManager.GetCurrentClassLogger();

        private IContainer components;
        private Label label10;
        private ListView listView1;

        /// <summary>
        /// Parsed copy of _allHistoric, cleared and rebuilt on every ReinitList call.
        /// </summary>
        private static List<historicClass> historicStruct = new List<historicClass>();
        private ColumnHeader SourceColumn;
        private ColumnHeader FormulaColumn;
        private ColumnHeader DateColumn;
        /// <summary>
        /// Raw file lines in the order they were read; btnDelSingle_Click uses an index into this
        /// list.
        /// </summary>
        private static List<string> _allHistoric = new List<string>();
        private TextBox textBox1;
        private Button btnRun;
        private Button btnRemove;
        private Button btnDelFormula;
        private TextBox cntryTextBox;
        private Button btnDelSingle;
        public static Worksheet sheet;
        public static Range cellRange;
        public static Microsoft.Office.Interop.Excel.Application app = (Microsoft.Office.Interop.Excel.Application)ExcelDnaUtil.Application;
        /// <summary>
        /// Formula and source of the selected row; btnRun_Click compares the formula with
        /// _changedFormulaHistoric to detect edits.
        /// </summary>
        private static string _selectedFormulaHistoric = "";
        private static string _selectedSourceHistoric = "";
        private static string _changedFormulaHistoric = "";
        private Button help;

        /// <summary>
        /// Fetches the application and active sheet at construction; on failure the error is logged
        /// and the static fields keep their previous values.
        /// </summary>
        public Historic()
        {
            InitializeComponent();
            try
            {
                app = (Microsoft.Office.Interop.Excel.Application)ExcelDnaUtil.Application;
                sheet = (Worksheet)app.ActiveSheet;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public void getDataFromTXT()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "\\FormulaHistoric.txt";
            // If the file is missing, _allHistoric keeps whatever it held before, because it is
            // static.
            if (File.Exists(path))
            {
                _allHistoric = File.ReadAllLines(path).ToList();
            }
        }

        public void ReinitList()
        {
            historicStruct.Clear();
            this.listView1.Items.Clear();

            foreach (string line in _allHistoric)
            {
                // Each line needs at least three '|' fields, or indexing throws; fields after the
                // third are ignored. For example, "src|=SUM(A1)|d" gives source "src", formula
                // "=SUM(A1)" and date "d".
                string[] fields = line.Split('|');
                historicClass entry = new historicClass();
                entry.historicSource = fields[0];
                entry.historicFormula = fields[1];
                entry.historicDate = fields[2];
                historicStruct.Add(entry);
            }

            foreach (historicClass entry in historicStruct)
                this.listView1.Items.Add(new ListViewItem(new string[3]
        {
          entry.historicSource,
          entry.historicFormula,
          entry.historicDate
        }));
        }

        /// <summary>
        /// Case-insensitive substring test against the item text and each subitem, returning on the
        /// first hit.
        /// </summary>
        private bool ItemMatches(ListViewItem item, string text)
        {
            bool flag = false;
            flag |= item.Text.ToLower().Contains(text.ToLower());
            if (flag)
            {
                return true;
            }

            foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
            {
                flag |= subItem.Text.ToLower().Contains(text.ToLower());
                if (flag)
                {
                    return true;
                }
            }

            return false;
        }

        private void Historic_Load(object sender, EventArgs e)
        {
            this.listView1.GridLines = true;
            this.getDataFromTXT();
            this.ReinitList();
        }

        /// <summary>
        /// Clears selection state first, so the delete button stays hidden and the fields stay
        /// empty when nothing is selected; with several selected rows the last one wins.
        /// </summary>
        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                this.btnDelSingle.Visible = false;
                _selectedFormulaHistoric = "";
                _selectedSourceHistoric = "";
                // Setting Text raises textBox1_TextChanged, which copies the same value into
                // _changedFormulaHistoric, so an unedited row is not treated as custom.
                this.textBox1.Text = _selectedFormulaHistoric;

                foreach (ListViewItem listViewItem in this.listView1.SelectedItems)
                {
                    this.btnDelSingle.Visible = true;
                    _selectedFormulaHistoric = listViewItem.SubItems[1].Text;
                    _selectedSourceHistoric = listViewItem.SubItems[0].Text;
                    this.textBox1.Text = _selectedFormulaHistoric;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        /// <summary>
        /// Whitespace-only text disables Run, but _changedFormulaHistoric keeps its last non-blank
        /// value.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            if (this.textBox1.Text.Length > 0 && this.textBox1.Text.Trim().Length > 0)
            {
                _changedFormulaHistoric = this.textBox1.Text;
                this.btnRun.Enabled = true;
                this.btnRun.BackColor = Color.ForestGreen;
            }
            else
            {
                this.btnRun.Enabled = false;
                this.btnRun.BackColor = Color.LightGray;
            }
        }

        private void btnRun_Click(object sender, EventArgs e)
        {
            try
            {
                // Any edit in textBox1 replaces the formula and relabels its source as "Custom".
                if (_changedFormulaHistoric != _selectedFormulaHistoric)
                {
                    _selectedFormulaHistoric = _changedFormulaHistoric;
                    _selectedSourceHistoric = "Custom";
                }

                // Trace: "=F(a, b, C10)" splits on ", " to a last part "C10)", which becomes
                // "C10"; the row digits "10" give target "C9", the cell above. With no digits,
                // int.Parse throws and the outer catch logs it.
                string[] formulaArgs = _selectedFormulaHistoric.Split(new string[] { ", " }, StringSplitOptions.None);
                string formulaCell = formulaArgs[formulaArgs.Length - 1].Replace(")", "");
                string rowNumber = Regex.Match(formulaCell, "\\d+").Value;
                string rowAddress = new string(formulaCell.Where(char.IsLetter).ToArray()) + (int.Parse(rowNumber) - 1);

                try
                {
                    // Assigns a flag string on helperClass before the formula is written; a
                    // failure here is only logged and does not stop the run.
                    helperClass.runFormula = "RunAutomatically = 1";
                    log.Warn("After some run automatically");
                }
                catch (Exception ex)
                {
                    log.Warn("Error");
                    log.Error(ex);
                }

                try
                {
                    // Re-reads the active sheet so the formula goes to the sheet the user is on
                    // now; on failure the method returns without touching history or closing.
                    sheet = (Worksheet)app.ActiveSheet;
                    cellRange = sheet.Range[rowAddress];
                }
                catch (Exception ex)
                {
                    log.Error(ex);
                    return;
                }

                // History is updated before the formula is written, so if the Formula assignment
                // throws, the record is already saved and the form stays open.
                updateHistoric.updateHistoricFile(_selectedFormulaHistoric, _selectedSourceHistoric);
                cellRange.Formula = _selectedFormulaHistoric;
                this.Close();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnDelFormula_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to clear the Historic?", "Confirm Delete", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }

            updateHistoric.clearHistoricFile();
            // Empties the in-memory list, so a later open does not show old entries when
            // getDataFromTXT finds no file and leaves the list unchanged.
            _allHistoric = new List<string>();
            this.Close();
        }

        /// <summary>
        /// Clicking the search box drops the current selection and clears the editor.
        /// </summary>
        private void cntryTextBox_Click(object sender, EventArgs e)
        {
            this.btnDelSingle.Visible = false;
            _selectedFormulaHistoric = "";
            _selectedSourceHistoric = "";
            this.textBox1.Text = "";
        }

        /// <summary>
        /// Rebuilds the full list, then removes non-matching rows from the end backwards, so each
        /// RemoveAt leaves the indexes still to visit unchanged. An empty filter simply rebuilds
        /// the list again.
        /// </summary>
        private void cntryTextBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                this.listView1.BeginUpdate();
                this.ReinitList();
                string text = this.cntryTextBox.Text;
                if (text != string.Empty)
                {
                    for (int index = this.listView1.Items.Count - 1; index >= 0; --index)
                    {
                        ListViewItem listViewItem = this.listView1.Items[index];
                        if (!this.ItemMatches(listViewItem, text))
                        {
                            this.listView1.Items.RemoveAt(index);
                        }
                    }
                }
                else
                {
                    this.ReinitList();
                }
                this.listView1.EndUpdate();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void textBox1_Click(object sender, EventArgs e)
        {
            this.btnDelSingle.Visible = false;
        }

        private void btnDelSingle_Click(object sender, EventArgs e)
        {
            try
            {
                // Rejoins the row's three cells with '|' to find its raw line. IndexOf returns the
                // first equal line when there are duplicates. If there is no match, -1 is passed
                // to clearSingleRecordHistoricFile before RemoveAt throws and the exception is
                // logged.
                ListViewItem item = this.listView1.FocusedItem;
                int index = _allHistoric.IndexOf(string.Join("|", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)));
                updateHistoric.clearSingleRecordHistoricFile(index);
                _allHistoric.RemoveAt(index);
                this.listView1.Items.Remove(item);
                this.btnDelSingle.Visible = false;
                _selectedFormulaHistoric = "";
                _selectedSourceHistoric = "";
                this.textBox1.Text = "";
                this.btnRun.Enabled = false;
                this.btnRun.BackColor = Color.LightGray;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void help_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Window related to the user's history. \nYou can manage and check all the formulas requested in the last few days and if necessary run again with the same methods as requested, or make some modification in the selected formula.", "History Helper", MessageBoxButtons.OK);
        }

        /// <exclude />
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: Run starts disabled and grey, Delete Record starts hidden, and the
        /// handlers above are wired to their controls here.
        /// </summary>
        private void InitializeComponent()
        {
            this.label10 = new Label();
            this.listView1 = new ListView();
            this.SourceColumn = new ColumnHeader();
            this.FormulaColumn = new ColumnHeader();
            this.DateColumn = new ColumnHeader();
            this.textBox1 = new TextBox();
            this.btnRun = new Button();
            this.btnRemove = new Button();
            this.btnDelFormula = new Button();
            this.cntryTextBox = new TextBox();
            this.btnDelSingle = new Button();
            this.help = new Button();
            this.SuspendLayout();

            this.label10.Anchor = AnchorStyles.None;
            this.label10.AutoSize = true;
            this.label10.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.label10.Location = new Point(12, 21);
            this.label10.Name = "label10";
            this.label10.Size = new Size(53, 17);
            this.label10.TabIndex = 41;
            this.label10.Text = "Search:";

            this.listView1.AllowColumnReorder = true;
            this.listView1.Columns.AddRange(new ColumnHeader[]
            {
                this.SourceColumn,this.FormulaColumn,this.DateColumn
            });
            this.listView1.Cursor = Cursors.Hand;
            this.listView1.Font = new Font("Microsoft JhengHei", 9.75f);
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.Location = new Point(12, 50);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(1024, 393);
            this.listView1.TabIndex = 42;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Details;
            this.listView1.SelectedIndexChanged += new EventHandler(this.listView1_SelectedIndexChanged);

            this.SourceColumn.Text = "Source";
            this.SourceColumn.Width = 145;

            this.FormulaColumn.Text = "Formula";
            this.FormulaColumn.Width = 760;

            this.DateColumn.Text = "Date";
            this.DateColumn.Width = 95;

            this.textBox1.BorderStyle = BorderStyle.None;
            this.textBox1.Font = new Font("Microsoft JhengHei", 9.75f);
            this.textBox1.Location = new Point(137, 463);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Size(771, 18);
            this.textBox1.TabIndex = 44;
            this.textBox1.Click += new EventHandler(this.textBox1_Click);
            this.textBox1.TextChanged += new EventHandler(this.textBox1_TextChanged);

            this.btnRun.Anchor = AnchorStyles.None;
            this.btnRun.BackColor = Color.LightGray;
            this.btnRun.Enabled = false;
            this.btnRun.FlatAppearance.BorderSize = 0;
            this.btnRun.FlatStyle = FlatStyle.Flat;
            this.btnRun.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.btnRun.ForeColor = Color.White;
            this.btnRun.Location = new Point(914, 457);
            this.btnRun.Name = "btnRun";
            this.btnRun.Size = new Size(122, 29);
            this.btnRun.TabIndex = 45;
            this.btnRun.Text = "Run Formula";
            this.btnRun.UseVisualStyleBackColor = false;
            this.btnRun.Click += new EventHandler(this.btnRun_Click);

            this.btnRemove.Anchor = AnchorStyles.None;
            this.btnRemove.BackColor = Color.White;
            this.btnRemove.DialogResult = DialogResult.Cancel;
            this.btnRemove.FlatAppearance.BorderSize = 0;
            this.btnRemove.FlatStyle = FlatStyle.Flat;
            this.btnRemove.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.btnRemove.Location = new Point(12, 457);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new Size(119, 29);
            this.btnRemove.TabIndex = 46;
            this.btnRemove.Text = "Cancel";
            this.btnRemove.UseVisualStyleBackColor = false;
            this.btnRemove.Click += new EventHandler(this.btnRemove_Click);

            this.btnDelFormula.BackColor = Color.IndianRed;
            this.btnDelFormula.FlatStyle = FlatStyle.Flat;
            this.btnDelFormula.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Bold);
            this.btnDelFormula.ForeColor = Color.White;
            this.btnDelFormula.Location = new Point(892, 15);
            this.btnDelFormula.Name = "btnDelFormula";
            this.btnDelFormula.Size = new Size(109, 29);
            this.btnDelFormula.TabIndex = 47;
            this.btnDelFormula.Text = "Clean History";
            this.btnDelFormula.UseVisualStyleBackColor = false;
            this.btnDelFormula.Click += new EventHandler(this.btnDelFormula_Click);

            this.cntryTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.cntryTextBox.BorderStyle = BorderStyle.None;
            this.cntryTextBox.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.cntryTextBox.Location = new Point(71, 21);
            this.cntryTextBox.Name = "cntryTextBox";
            this.cntryTextBox.Size = new Size(416, 18);
            this.cntryTextBox.TabIndex = 48;
            this.cntryTextBox.Click += new EventHandler(this.cntryTextBox_Click);
            this.cntryTextBox.TextChanged += new EventHandler(this.cntryTextBox_TextChanged);

            this.btnDelSingle.BackColor = Color.IndianRed;
            this.btnDelSingle.FlatStyle = FlatStyle.Flat;
            this.btnDelSingle.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Bold);
            this.btnDelSingle.ForeColor = Color.White;
            this.btnDelSingle.Location = new Point(772, 15);
            this.btnDelSingle.Name = "btnDelSingle";
            this.btnDelSingle.Size = new Size(114, 29);
            this.btnDelSingle.TabIndex = 49;
            this.btnDelSingle.Text = "Delete Record";
            this.btnDelSingle.UseVisualStyleBackColor = false;
            this.btnDelSingle.Visible = false;
            this.btnDelSingle.Click += new EventHandler(this.btnDelSingle_Click);

            this.help.BackColor = Color.LightSteelBlue;
            this.help.FlatStyle = FlatStyle.Flat;
            this.help.Font = new Font("Microsoft JhengHei", 12.75f, FontStyle.Bold);
            this.help.ForeColor = Color.White;
            this.help.Location = new Point(1007, 15);
            this.help.Name = "help";
            this.help.Size = new Size(29, 29);
            this.help.TabIndex = 50;
            this.help.Text = "?";
            this.help.UseVisualStyleBackColor = false;
            this.help.Click += new EventHandler(this.help_Click);

            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1048, 493);
            this.Controls.Add(this.help);
            this.Controls.Add(this.btnDelSingle);
            this.Controls.Add(this.cntryTextBox);
            this.Controls.Add(this.btnDelFormula);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnRun);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.label10);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Historic";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "User History";
            this.Load += new EventHandler(this.Historic_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// One parsed history line: source, formula and date, in file field order.
    /// </summary>
    public class historicClass
    {
        public string historicSource { get; set; }

        public string historicFormula { get; set; }

        public string historicDate { get; set; }
    }
}
