/*
 * Adds an Excel ribbon tab with four buttons, and each one opens a non-modal dialog through Open.
 * Open stores the Excel application, the active sheet and the active cell in static fields before
 * it builds the dialog. The constructor makes the ribbon instance reachable through
 * helperClass.ribbon. The two dictionaries are static, so they last as long as the add-in is
 * loaded and every dialog shares them.
 */
using ExcelDna.Integration;
using ExcelDna.Integration.CustomUI;
using System.Collections.Generic;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace CYBERO
{
    public class TERibbon : ExcelRibbon
    {
        /// <summary>
        /// Every button press overwrites these fields. A dialog that reads them after it opens sees
        /// the cell of the latest press, not the cell of its own.
        /// </summary>
        public static Excel.Application app;
        public static Excel.Worksheet sheet;
        public static Excel.Range cellRange;
        /// <summary>Each formula cell's address to what its formula wrote.</summary>
        public static Dictionary<string, formulaColumns> myFormulasDict = new Dictionary<string, formulaColumns>();
        /// <summary>Each sheet's index to its formulas.</summary>
        public static Dictionary<string, Dictionary<string, formulaColumns>> myMainDict = new Dictionary<string, Dictionary<string, formulaColumns>>();

        public TERibbon()
        {
            helperClass.ribbon = this;
        }

        public override string GetCustomUI(string RibbonID)
        {
            // Each onAction name must match a public method of this class that takes an
            // IRibbonControl, because Excel-DNA finds callbacks by name. Renaming only the XML or
            // only the method leaves the button without an action.
            return @"<customUI xmlns='http://schemas.microsoft.com/office/2009/07/customui'>
  <ribbon>
    <tabs>
      <tab id='teTab' label='Trading Economics'>
        <group id='teGroup' label='Data'>
          <button id='searchBtn' label='Search' onAction='OnSearch' />
          <button id='ratingsBtn' label='Ratings' onAction='OnRatings' />
          <button id='fredBtn' label='FRED' onAction='OnFred' />
          <button id='historyBtn' label='History' onAction='OnHistory' />
        </group>
      </tab>
    </tabs>
  </ribbon>
</customUI>";
        }

        public void OnSearch(IRibbonControl control) => Open<SearchEngine>();

        public void OnRatings(IRibbonControl control) => Open<ratingsFrm>();

        public void OnFred(IRibbonControl control) => Open<moreData_historical>();

        public void OnHistory(IRibbonControl control) => Open<Historic>();

        /// <summary>Takes the active sheet and cell, as the dialogs expect, and opens the dialog.</summary>
        private static void Open<T>() where T : Form, new()
        {
            app = (Excel.Application)ExcelDnaUtil.Application;
            sheet = (Excel.Worksheet)app.ActiveSheet;
            cellRange = app.ActiveCell;
            new T().Show();
        }
    }
}
