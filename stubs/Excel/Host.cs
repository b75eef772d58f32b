// Stand-in for Excel, the host program: `mono Excel.exe <path of the add-in's dll>` loads the
// add-in as Excel-DNA would and shows its ribbon's buttons over a grid of the one worksheet.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ExcelDna.Integration;
using ExcelDna.Integration.CustomUI;
using Xl = Microsoft.Office.Interop.Excel;

namespace ExcelStub
{
    public static class AddIn
    {
        /// <summary>Registers the add-in's functions and creates its ribbon, as Excel-DNA does.</summary>
        public static ExcelRibbon Load(Assembly addIn)
        {
            Formulas.Register(addIn);
            var ribbonType = addIn.GetExportedTypes().FirstOrDefault(t => typeof(ExcelRibbon).IsAssignableFrom(t) && !t.IsAbstract);
            return ribbonType == null ? null : (ExcelRibbon)Activator.CreateInstance(ribbonType);
        }

        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono Excel.exe <path of the add-in's dll>");
                Environment.Exit(2);
            }
            var ribbon = Load(Assembly.LoadFrom(Path.GetFullPath(args[0])));
            Application.Run(new HostWindow(ribbon));
        }
    }

    internal class RibbonControl : IRibbonControl
    {
        public RibbonControl(string id) { Id = id; }
        public string Id { get; }
    }

    public class HostWindow : Form
    {
        /// <summary>
        /// Shows only the first 60 rows and columns A to P of the sheet, unlike Excel, which lets
        /// the user scroll over all of it. Values written outside these cells are kept but never
        /// displayed.
        /// </summary>
        private const int Rows = 60, Columns = 16;
        private readonly Xl.Application _app = (Xl.Application)ExcelDnaUtil.Application;
        private readonly DataGridView _grid = new DataGridView();
        private readonly TextBox _formulaLine = new TextBox();
        private int _drawn = -1;

        public HostWindow(ExcelRibbon ribbon)
        {
            Text = "Excel (stand-in)";
            ClientSize = new Size(1100, 700);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40 };
            if (ribbon != null)
            {
                // Creates a control only for button elements. The tab and group labels are not
                // drawn, unlike Excel, which shows them.
                foreach (var button in XDocument.Parse(ribbon.GetCustomUI("Microsoft.Excel.Workbook")).Descendants().Where(e => e.Name.LocalName == "button"))
                {
                    string id = (string)button.Attribute("id"), action = (string)button.Attribute("onAction");
                    var control = new Button { Text = (string)button.Attribute("label"), AutoSize = true, Name = id };
                    control.Click += (s, e) => ribbon.GetType().GetMethod(action).Invoke(ribbon, new object[] { new RibbonControl(id) });
                    buttons.Controls.Add(control);
                }
            }

            _formulaLine.Dock = DockStyle.Top;
            _formulaLine.ReadOnly = true;

            _grid.Dock = DockStyle.Fill;
            _grid.AllowUserToAddRows = false;
            _grid.RowHeadersWidth = 60;
            for (int c = 1; c <= Columns; c++) _grid.Columns.Add(Xl.Range.ColumnName(c), Xl.Range.ColumnName(c));
            for (int r = 1; r <= Rows; r++) _grid.Rows[_grid.Rows.Add()].HeaderCell.Value = r.ToString();
            _grid.CurrentCellChanged += (s, e) =>
            {
                if (_grid.CurrentCell != null)
                    _app.ActiveCell = _app.ActiveSheet.Cells[_grid.CurrentCell.RowIndex + 1, _grid.CurrentCell.ColumnIndex + 1];
                _drawn = -1;
            };
            _grid.CellBeginEdit += (s, e) => _grid[e.ColumnIndex, e.RowIndex].Value = _app.ActiveSheet.Cells[e.RowIndex + 1, e.ColumnIndex + 1].Formula;
            _grid.CellEndEdit += (s, e) =>
            {
                _app.ActiveSheet.Cells[e.RowIndex + 1, e.ColumnIndex + 1].Formula = Convert.ToString(_grid[e.ColumnIndex, e.RowIndex].Value) ?? "";
                _drawn = -1;
            };

            Controls.Add(_grid);
            Controls.Add(_formulaLine);
            Controls.Add(buttons);
            Application.Idle += (s, e) => Redraw();
        }

        private void Redraw()
        {
            var sheet = _app.ActiveSheet;
            if (_drawn == sheet.Changes || _grid.IsCurrentCellInEditMode) return;
            _drawn = sheet.Changes;
            for (int r = 0; r < Rows; r++)
                for (int c = 0; c < Columns; c++)
                    _grid[c, r].Value = Show(sheet.Cells[r + 1, c + 1].Value);
            _formulaLine.Text = _app.ActiveCell.Address[false, false] + "   " + _app.ActiveCell.Formula;
        }

        private static string Show(object value) => value is DateTime d
            ? d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)
            : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
