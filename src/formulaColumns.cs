using Excel = Microsoft.Office.Interop.Excel;

namespace CYBERO
{
    /// <summary>What a formula wrote: its text, its columns, the range of its rows and its cell.</summary>
    public class formulaColumns
    {
        public formulaColumns(string formula, string columns, Excel.Range range, Excel.Range formulaCell)
        {
            this.formula = formula;
            this.columns = columns;
            this.range = range;
            this.formulaCell = formulaCell;
        }

        public string formula { get; }
        public string columns { get; }
        public Excel.Range range { get; }
        public Excel.Range formulaCell { get; }
    }
}
