/*
 * A dialog lets the user move countries from a list of all countries into a selected list, then
 * writes a TERatingsHistorical formula into the active Excel cell. The left list is filled from
 * helperClass.cntry and narrowed by the search box, which also matches continent names in
 * helperClass.continents. The arrow buttons, double-clicks and the Return key all go through the
 * shared addCountry and removeCountry. On OK, one to twelve selected countries are joined into a
 * formula aimed at the active cell, the formula is recorded through updateHistoric and written to
 * the cell, and the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ExcelDna.Integration;
using NLog;
using Excel = Microsoft.Office.Interop.Excel;

namespace CYBERO;

public class ratingsFrm : Form
{
    public static Logger log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Captured once when the type initializes; the OK handler fetches it again if reading
    /// ActiveCell through it throws.
    /// </summary>
    public static Excel.Application app = (Excel.Application)ExcelDnaUtil.Application;

    private SearchEngine search_form;

    public List<string> countriesSelected = new();

    public static Excel.Worksheet sheet;

    /// <summary>
    /// Static, so it is shared by every instance of the form; it holds the cell that receives the
    /// formula.
    /// </summary>
    public static Excel.Range cellRange;

    private IContainer components;

    private ListBox countryListBx;

    private ListBox selectedCountryListBx;

    private Button addBtn;

    private Button removeBtn;

    private Label countryLabel;

    private Label label1;

    private Button cancelBtn;

    private Button advancedSearchBtn;

    private TextBox countrySearch;

    private TableLayoutPanel tableLayoutPanel1;

    private TableLayoutPanel tableLayoutPanel2;

    private Button ratingsOkBtn;

    public ratingsFrm()
    {
        InitializeComponent();
        foreach (var countryname in helperClass.cntry)
        {
            countryListBx.Items.Add(countryname);
        }

        countryListBx.MouseDoubleClick += countryListBx_DoubleClick;
        selectedCountryListBx.MouseDoubleClick += selectedCountryListBx_DoubleClick;

        countryListBx.KeyDown += countryListBx_KeyDown;
        selectedCountryListBx.KeyDown += selectedCountryListBx_KeyDown;

        CenterToScreen();
        // Setting index 0 throws ArgumentOutOfRangeException if helperClass.cntry is empty, so the
        // list is expected to have at least one country.
        countryListBx.SelectedIndex = 0;
        countryListBx.Focus();
        FormBorderStyle = FormBorderStyle.FixedSingle;

        advancedSearchBtn.Visible = false;
        cancelBtn.Width = 90;

        // Adding country searching functions
        countrySearch.Text = "Search Countries  "; // space is to trick
        countrySearch.ForeColor = Color.Gray;
        countrySearch.GotFocus += RemoveText;
        countrySearch.LostFocus += AddText;
    }

    /// <summary>
    /// Clearing the placeholder raises TextChanged with empty text, which refills the left list
    /// with every country.
    /// </summary>
    public void RemoveText(object sender, EventArgs e)
    {
        if (countrySearch.Text == "Search Countries  ")
        {
            countrySearch.Text = "";
        }
    }

    /// <summary>
    /// Putting the placeholder back raises TextChanged, which only turns the text gray and leaves
    /// the list as it is.
    /// </summary>
    public void AddText(object sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(countrySearch.Text))
        {
            countrySearch.Text = "Search Countries  ";
        }
    }

    private void countryListBx_DoubleClick(object sender, EventArgs e)
    {
        try
        {
            addCountry();
        }
        catch (Exception ex)
        {
            log.Trace(ex.Message);
        }
    }

    private void selectedCountryListBx_DoubleClick(object sender, EventArgs e)
    {
        try
        {
            removeCountry();
        }
        catch (Exception ex)
        {
            log.Trace(ex.Message);
        }
    }

    /// <summary>
    /// Items already on the right are added a second time and then removed once, because
    /// ListBox.Items.Remove drops only the first match. For example, with Chile already selected,
    /// adding Chile and Peru gives Chile, Chile, Peru, and the removal leaves Chile, Peru.
    /// </summary>
    private void addCountry()
    {
        try
        {
            var selected_countries = new List<string>();
            var countries_to_remove = new List<string>();
            foreach (string item in countryListBx.SelectedItems)
            {
                selected_countries.Add(item);
                foreach (string selectedCountry in selectedCountryListBx.Items)
                {
                    if (item.Equals(selectedCountry))
                    {
                        countries_to_remove.Add(item);
                    }
                }
            }

            foreach (var country in selected_countries)
            {
                selectedCountryListBx.Items.Add(country);
            }

            foreach (var country in countries_to_remove)
            {
                selectedCountryListBx.Items.Remove(country);
            }

            // With Sorted on, the right list stays alphabetical as items are added.
            selectedCountryListBx.Sorted = true;
        }
        catch (Exception ex)
        {
            log.Error(ex.Message);
        }
    }

    private void removeCountry()
    {
        try
        {
            var countryMove = new List<string>();
            // The selection is copied first because removing items while enumerating SelectedItems
            // would invalidate the enumeration.
            foreach (string item in selectedCountryListBx.SelectedItems)
            {
                countryMove.Add(item);
            }

            foreach (var country in countryMove)
            {
                selectedCountryListBx.Items.Remove(country);
            }

            selectedCountryListBx.Sorted = true;
        }
        catch (Exception ex)
        {
            log.Error(ex.Message);
        }
    }

    /// <summary>
    /// The version check is awaited and can open the upgrade form without a modal block, but the
    /// selection is processed whatever its result.
    /// </summary>
    private async void ratingsOkBtn_Click(object sender, EventArgs e)
    {
        if (await helperClass.CheckVersionAsync())
        {
            var upgradeForm = new upgradeFrm(helperClass.ribbon);
            upgradeForm.Show();
        }
        // The non-short-circuit & gives the same result as && here; only counts from 1 to 12 go on
        // to build the formula.
        if (selectedCountryListBx.Items.Count > 0 & selectedCountryListBx.Items.Count <= 12)
        {
            foreach (string item in selectedCountryListBx.Items)
            {
                countriesSelected.Add(item);
            }


            //This is to refresh the cell address to currect one
            try
            {
                // If ActiveCell fails on the cached Application, the handler fetches Application
                // again and retries once.
                cellRange = app.ActiveCell;
            }
            catch (Exception)
            {
                app = (Excel.Application)ExcelDnaUtil.Application;
                cellRange = app.ActiveCell;
            }


            try
            {
                var ratingsList = string.Join(",", helperClass.RatingColumnsHistorical);
                var countries = "";
                foreach (string countryname in selectedCountryListBx.Items)
                {
                    // Each country is followed by a comma, so the string keeps a trailing comma,
                    // for example "Chile,Peru,".
                    countries = countries + countryname + ",";
                }

                // This replaces the value set above with a range rebuilt from the active cell's
                // relative A1 local address.
                cellRange = helperClass.CellAddress(app.ActiveCell.get_AddressLocal(false, false,
                    Excel.XlReferenceStyle.xlA1));
                string template = "=TERatingsHistorical(\"{0}\", \"{1}\", \"{2}\", {3})";
                string periodicity = "historical";
                // Cells[2,2] is one row down and one column right of the target cell. For example,
                // with B3 active, the last argument is C4, giving
                // =TERatingsHistorical("Chile,Peru,", "historical", "<columns>", C4).
                string formula = string.Format(template, countries, periodicity, ratingsList,
                    cellRange.Cells[2, 2].Address[false, false]);
                // The formula is recorded before it is written to the cell. If the write throws,
                // the record stays, the form stays open and only a warning is logged.
                updateHistoric.updateHistoricFile(formula, "Ratings Historical");
                cellRange.Formula = formula;


                Close();
            }
            catch (Exception ex)
            {
                log.Warn(ex.Message);
            }
        }
        else if (selectedCountryListBx.Items.Count > 12)
        {
            MessageBox.Show("Too many Countries selected.");
        }
        else if (selectedCountryListBx.Items.Count == 0)
        {
            MessageBox.Show("Please select at least one Country first.");
        }
    }

    private void addBtn_Click(object sender, EventArgs e)
    {
        try
        {
            addCountry();
        }
        catch (Exception ex)
        {
            log.Error(ex.Message);
        }
    }

    private void removeBtn_Click(object sender, EventArgs e)
    {
        try
        {
            removeCountry();
        }
        catch (Exception ex)
        {
            log.Error(ex.Message);
        }
    }

    private void cancelBtn_Click(object sender, EventArgs e)
    {
        // FormClosing clears this list as well, so clearing it here is redundant with that
        // handler.
        selectedCountryListBx.Items.Clear();
        Close();
    }

    private void countryListBx_KeyDown(object sender, KeyEventArgs e)
    {
        try
        {
            if (e.KeyCode == Keys.Return) addCountry();
        }
        catch (Exception ex)
        {
            log.Error(ex.Message);
        }
    }

    private void selectedCountryListBx_KeyDown(object sender, KeyEventArgs e)
    {
        try
        {
            if (e.KeyCode == Keys.Return) removeCountry();
        }
        catch (Exception ex)
        {
            log.Error(ex.Message);
        }
    }

    /// <summary>
    /// The constructor hides this button. When it is clicked, this form closes and SearchEngine
    /// opens modally.
    /// </summary>
    private void advancedSearchBtn_Click(object sender, EventArgs e)
    {
        Close();
        search_form = new SearchEngine();
        search_form.ShowDialog();
    }

    /// <summary>
    /// This runs on every close, including after a successful OK; countriesSelected keeps its own
    /// copy of the selection.
    /// </summary>
    private void form_closing(object sender, System.EventArgs e)
    {
        selectedCountryListBx.Items.Clear();
    }

    /// <summary>
    /// For the placeholder, only the color changes. Any other text rebuilds the left list: empty
    /// text restores every country, otherwise the list shows countries whose names contain the
    /// text, ignoring case. It also adds countries from any continent whose name contains the text,
    /// skipping duplicates and names not in helperClass.cntry.
    /// </summary>
    private void countrySearch_TextChanged(object sender, EventArgs e)
    {
        if (countrySearch.Text == "Search Countries  ")
        {
            countrySearch.ForeColor = Color.Gray;
        }
        else
        {
            countrySearch.ForeColor = Color.Black;
            countryListBx.Items.Clear();

            if (countrySearch.Text == "")
            {
                foreach (var countryname in helperClass.cntry)
                {
                    countryListBx.Items.Add(countryname);
                }
            }
            else
            {
                foreach (var countryname in helperClass.cntry)
                {
                    if (countryname.ToLower().Contains(countrySearch.Text.ToLower()))
                    {
                        countryListBx.Items.Add(countryname);
                    }
                }

                foreach (var continent in helperClass.continents)
                {
                    if (continent.Key.ToLower().Contains(countrySearch.Text.ToLower()))
                    {
                        foreach (var countryname in continent.Value)
                        {
                            if (!countryListBx.Items.Contains(countryname))
                            {
                                // This is for previous countries
                                if (helperClass.cntry.Contains(countryname))
                                {
                                    countryListBx.Items.Add(countryname);
                                }
                            }
                        }
                    }
                }

                // When exactly one country matches, it is selected and the add button gets focus,
                // so the user can press it straight away.
                if (countryListBx.Items.Count == 1)
                {
                    countryListBx.SelectedIndex = 0;
                    addBtn.Focus();
                }
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        // InitializeComponent never assigns components, so the null check lets disposal skip it.
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a three-column table with 40/20/40 widths, with the arrow buttons in a nested panel
    /// in the middle column. Both lists use MultiExtended selection, which is why addCountry and
    /// removeCountry loop over several items. The button, TextChanged and FormClosing handlers are
    /// wired here.
    /// </summary>
    private void InitializeComponent()
    {
        countryListBx = new ListBox();
        selectedCountryListBx = new ListBox();
        addBtn = new Button();
        removeBtn = new Button();
        countryLabel = new Label();
        label1 = new Label();
        cancelBtn = new Button();
        advancedSearchBtn = new Button();
        countrySearch = new TextBox();
        tableLayoutPanel1 = new TableLayoutPanel();
        tableLayoutPanel2 = new TableLayoutPanel();
        ratingsOkBtn = new Button();
        tableLayoutPanel1.SuspendLayout();
        tableLayoutPanel2.SuspendLayout();
        SuspendLayout();
        countryListBx.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        countryListBx.BorderStyle = BorderStyle.None;
        countryListBx.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        countryListBx.FormattingEnabled = true;
        countryListBx.ItemHeight = 20;
        countryListBx.Location = new Point(3, 68);
        countryListBx.Name = "countryListBx";
        countryListBx.SelectionMode = SelectionMode.MultiExtended;
        countryListBx.Size = new Size(270, 220);
        countryListBx.TabIndex = 1;
        selectedCountryListBx.Anchor =
            AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        selectedCountryListBx.BorderStyle = BorderStyle.None;
        selectedCountryListBx.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        selectedCountryListBx.FormattingEnabled = true;
        selectedCountryListBx.ItemHeight = 20;
        selectedCountryListBx.Location = new Point(417, 68);
        selectedCountryListBx.Name = "selectedCountryListBx";
        selectedCountryListBx.SelectionMode = SelectionMode.MultiExtended;
        selectedCountryListBx.Size = new Size(272, 220);
        selectedCountryListBx.TabIndex = 4;
        addBtn.Anchor = AnchorStyles.None;
        addBtn.BackColor = Color.White;
        addBtn.FlatAppearance.BorderSize = 0;
        addBtn.FlatStyle = FlatStyle.Flat;
        addBtn.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        addBtn.Location = new Point(29, 21);
        addBtn.Name = "addBtn";
        addBtn.Size = new Size(75, 32);
        addBtn.TabIndex = 6;
        addBtn.Text = ">";
        addBtn.UseVisualStyleBackColor = false;
        addBtn.Click += addBtn_Click;
        removeBtn.Anchor = AnchorStyles.None;
        removeBtn.BackColor = Color.White;
        removeBtn.FlatAppearance.BorderSize = 0;
        removeBtn.FlatStyle = FlatStyle.Flat;
        removeBtn.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        removeBtn.Location = new Point(29, 95);
        removeBtn.Name = "removeBtn";
        removeBtn.Size = new Size(75, 32);
        removeBtn.TabIndex = 7;
        removeBtn.Text = "<";
        removeBtn.UseVisualStyleBackColor = false;
        removeBtn.Click += removeBtn_Click;
        countryLabel.Anchor = AnchorStyles.None;
        countryLabel.AutoSize = true;
        countryLabel.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        countryLabel.Location = new Point(95, 2);
        countryLabel.Name = "countryLabel";
        countryLabel.Size = new Size(86, 22);
        countryLabel.TabIndex = 8;
        countryLabel.Text = "Countries";
        label1.Anchor = AnchorStyles.None;
        label1.AutoSize = true;
        label1.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        label1.Location = new Point(473, 35);
        label1.Name = "label1";
        label1.Size = new Size(159, 22);
        label1.TabIndex = 9;
        label1.Text = "Selected Countries";
        cancelBtn.Anchor = AnchorStyles.None;
        cancelBtn.BackColor = Color.White;
        cancelBtn.FlatAppearance.BorderSize = 0;
        cancelBtn.FlatStyle = FlatStyle.Flat;
        cancelBtn.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        cancelBtn.Location = new Point(93, 340);
        cancelBtn.Name = "cancelBtn";
        cancelBtn.Size = new Size(90, 32);
        cancelBtn.TabIndex = 10;
        cancelBtn.Text = "Cancel";
        cancelBtn.UseVisualStyleBackColor = false;
        cancelBtn.Click += cancelBtn_Click;
        advancedSearchBtn.BackColor = Color.White;
        advancedSearchBtn.FlatAppearance.BorderSize = 0;
        advancedSearchBtn.FlatStyle = FlatStyle.Flat;
        advancedSearchBtn.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
        advancedSearchBtn.Location = new Point(143, 453);
        advancedSearchBtn.Name = "advancedSearchBtn";
        advancedSearchBtn.Size = new Size(180, 32);
        advancedSearchBtn.TabIndex = 11;
        advancedSearchBtn.Text = "Advanced Search";
        advancedSearchBtn.UseVisualStyleBackColor = false;
        advancedSearchBtn.Click += advancedSearchBtn_Click;
        countrySearch.Anchor = AnchorStyles.None;
        countrySearch.BorderStyle = BorderStyle.None;
        countrySearch.Font = new Font("Microsoft JhengHei", 9.75f);
        countrySearch.Location = new Point(3, 35);
        countrySearch.Name = "countrySearch";
        countrySearch.Size = new Size(270, 22);
        countrySearch.TabIndex = 12;
        countrySearch.TextChanged += countrySearch_TextChanged;
        tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        tableLayoutPanel1.ColumnCount = 3;
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40f));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
        tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40f));
        tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 1, 2);
        tableLayoutPanel1.Controls.Add(label1, 2, 1);
        tableLayoutPanel1.Controls.Add(countryLabel, 0, 0);
        tableLayoutPanel1.Controls.Add(countrySearch, 0, 1);
        tableLayoutPanel1.Controls.Add(countryListBx, 0, 2);
        tableLayoutPanel1.Controls.Add(selectedCountryListBx, 2, 2);
        tableLayoutPanel1.Controls.Add(cancelBtn, 0, 4);
        tableLayoutPanel1.Controls.Add(ratingsOkBtn, 2, 4);
        tableLayoutPanel1.Location = new Point(9, 10);
        tableLayoutPanel1.Margin = new Padding(2);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        tableLayoutPanel1.RowCount = 5;
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 6.396588f));
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 8.955224f));
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 52.66525f));
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 9.168444f));
        tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 10.78582f));
        tableLayoutPanel1.Size = new Size(692, 381);
        tableLayoutPanel1.TabIndex = 42;
        tableLayoutPanel2.ColumnCount = 1;
        tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
        tableLayoutPanel2.Controls.Add(addBtn, 0, 0);
        tableLayoutPanel2.Controls.Add(removeBtn, 0, 1);
        tableLayoutPanel2.Location = new Point(278, 67);
        tableLayoutPanel2.Margin = new Padding(2);
        tableLayoutPanel2.Name = "tableLayoutPanel2";
        tableLayoutPanel2.RowCount = 2;
        tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
        tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
        tableLayoutPanel2.Size = new Size(133, 148);
        tableLayoutPanel2.TabIndex = 41;
        ratingsOkBtn.Anchor = AnchorStyles.None;
        ratingsOkBtn.BackColor = Color.ForestGreen;
        ratingsOkBtn.FlatAppearance.BorderSize = 0;
        ratingsOkBtn.FlatStyle = FlatStyle.Flat;
        ratingsOkBtn.Font = new Font("Microsoft JhengHei", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
        ratingsOkBtn.ForeColor = Color.White;
        ratingsOkBtn.Location = new Point(508, 340);
        ratingsOkBtn.Name = "ratingsOkBtn";
        ratingsOkBtn.Size = new Size(90, 32);
        ratingsOkBtn.TabIndex = 2;
        ratingsOkBtn.Text = "OK";
        ratingsOkBtn.UseVisualStyleBackColor = false;
        ratingsOkBtn.Click += ratingsOkBtn_Click;
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.WhiteSmoke;
        ClientSize = new Size(706, 401);
        Controls.Add(tableLayoutPanel1);
        Controls.Add(advancedSearchBtn);
        Name = nameof(ratingsFrm);
        ShowIcon = false;
        SizeGripStyle = SizeGripStyle.Hide;
        Text = "Historical Ratings";
        FormClosing += form_closing;
        tableLayoutPanel1.ResumeLayout(false);
        tableLayoutPanel1.PerformLayout();
        tableLayoutPanel2.ResumeLayout(false);
        ResumeLayout(false);
    }
}
