/*
 * Returns the ToString text of each checked item in list order. With nothing checked, it gives an
 * empty array.
 */
using System.Linq;
using System.Windows.Forms;

namespace CYBERO
{
    public class sharedFunctions
    {
        /// <summary>The checked columns.</summary>
        public static string[] getColumns(CheckedListBox columnsListBox)
        {
            return columnsListBox.CheckedItems.Cast<object>().Select(c => c.ToString()).ToArray();
        }
    }
}
