/*
 * Keeps a formula history in a text file in the application's base directory. It keeps nothing in
 * memory: every call reads or rewrites the whole file.
 */
using System;
using System.IO;
using System.Linq;

namespace CYBERO
{
    /// <summary>Keeps the history that Historic lists: one `source|formula|date` line a formula, in the order written.</summary>
    public class updateHistoric
    {
        private static string path => AppDomain.CurrentDomain.BaseDirectory + "\\FormulaHistoric.txt";

        public static void updateHistoricFile(string formula, string source)
        {
            // Uses the local date. Source and formula must contain no "|" and no line break, so
            // that each record stays on one line.
            File.AppendAllText(path, source + "|" + formula + "|" + DateTime.Now.ToString("yyyy-MM-dd") + Environment.NewLine);
        }

        public static void clearHistoricFile()
        {
            File.WriteAllText(path, "");
        }

        public static void clearSingleRecordHistoricFile(int index)
        {
            var lines = File.ReadAllLines(path).ToList();
            // The index counts lines from 0 in the order they were written. An index out of range
            // throws before the file is rewritten.
            lines.RemoveAt(index);
            File.WriteAllLines(path, lines);
        }
    }
}
