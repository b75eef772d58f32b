// Stand-in for Excel-DNA (ExcelDna.Integration): the members the add-in calls, and the way
// Excel computes a formula that names one of the add-in's functions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Excel;

namespace ExcelDna.Integration
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ExcelFunctionAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Parameter)]
    public class ExcelArgumentAttribute : Attribute
    {
        public bool AllowReference { get; set; }
    }

    /// <summary>A reference to one cell, 0-based.</summary>
    public class ExcelReference
    {
        /// <summary>
        /// This stub's references carry no sheet, unlike Excel-DNA's ExcelReference, which also
        /// holds the SheetId of the sheet it points into.
        /// </summary>
        public ExcelReference(int rowFirst, int columnFirst) { RowFirst = rowFirst; ColumnFirst = columnFirst; }

        public int RowFirst { get; }
        public int ColumnFirst { get; }
    }

    public static class ExcelDnaUtil
    {
        /// <summary>
        /// In this stub this is one Application object the stub creates; Excel-DNA instead gives
        /// the Application object of the running Excel instance.
        /// </summary>
        public static object Application { get; } = new Application();
    }

    public static class ExcelAsyncUtil
    {
        /// <summary>
        /// The stub holds queued actions until Formulas.Enter runs them, right after it has written
        /// the formula's result; Excel-DNA runs them on Excel's main thread when Excel can next run
        /// macros.
        /// </summary>
        internal static readonly Queue<Action> Macros = new Queue<Action>();

        /// <summary>Runs the action once the formula being computed is done.</summary>
        public static void QueueAsMacro(Action action) => Macros.Enqueue(action);
    }

    /// <summary>How the stand-in computes what is typed into a cell.</summary>
    internal static class Formulas
    {
        internal static readonly Dictionary<string, MethodInfo> Functions = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers the public static [ExcelFunction] methods of an add-in.</summary>
        internal static void Register(Assembly addIn)
        {
            foreach (var method in addIn.GetExportedTypes().SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static)))
                if (method.GetCustomAttribute<ExcelFunctionAttribute>() != null) Functions[method.Name] = method;
        }

        internal static void Enter(Range cell, string text)
        {
            if (!text.StartsWith("="))
            {
                cell.Value = text.Length == 0 ? null : text;
                return;
            }
            cell.Worksheet.formulas[(cell.Row, cell.Column)] = text;
            cell.Put(cell.Row, cell.Column, Compute(cell, text));
            cell.Worksheet.formulas[(cell.Row, cell.Column)] = text;
            while (ExcelAsyncUtil.Macros.Count > 0)
            {
                try { ExcelAsyncUtil.Macros.Dequeue()(); }
                catch (Exception ex) { Console.Error.WriteLine(ex); }
            }
        }

        private static object Compute(Range cell, string text)
        {
            var call = Regex.Match(text, @"^=\s*([A-Za-z_][\w.]*)\s*\((.*)\)\s*$", RegexOptions.Singleline);
            if (!call.Success) return text;
            if (!Functions.TryGetValue(call.Groups[1].Value, out var method)) return "#NAME?";

            var parameters = method.GetParameters();
            var args = SplitArguments(call.Groups[2].Value);
            var values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length && i < args.Count; i++)
                values[i] = Argument(args[i], parameters[i], cell.Worksheet);

            var application = cell.Worksheet.Application;
            application.Caller = cell;
            try { return method.Invoke(null, values); }
            catch (Exception ex) { Console.Error.WriteLine(ex); return "#VALUE!"; }
            finally { application.Caller = null; }
        }

        private static object Argument(string arg, ParameterInfo parameter, Worksheet sheet)
        {
            object value;
            var reference = Regex.Match(arg, @"^\$?([A-Za-z]{1,3})\$?(\d+)$");
            if (arg.Length >= 2 && arg.StartsWith("\"") && arg.EndsWith("\""))
                value = arg.Substring(1, arg.Length - 2).Replace("\"\"", "\"");
            else if (arg.Length == 0)
                value = null;
            else if (reference.Success)
            {
                Range target = sheet.Range[arg];
                value = parameter.GetCustomAttribute<ExcelArgumentAttribute>()?.AllowReference == true
                    ? new ExcelReference(target.Row - 1, target.Column - 1)
                    : target.Value;
            }
            else if (double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
                value = number;
            else
                value = arg;
            return parameter.ParameterType == typeof(string) && value != null && !(value is string)
                ? Convert.ToString(value, CultureInfo.InvariantCulture)
                : value;
        }

        private static List<string> SplitArguments(string text)
        {
            var args = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            foreach (char ch in text)
            {
                if (ch == '"') quoted = !quoted;
                if (ch == ',' && !quoted)
                {
                    args.Add(current.ToString().Trim());
                    current.Clear();
                }
                else current.Append(ch);
            }
            if (args.Count > 0 || current.ToString().Trim().Length > 0) args.Add(current.ToString().Trim());
            return args;
        }
    }
}

namespace ExcelDna.Integration.CustomUI
{
    public interface IRibbonControl
    {
        string Id { get; }
    }

    public abstract class ExcelRibbon
    {
        /// <summary>
        /// This stub returns an empty string, whereas Excel-DNA's ExcelRibbon by default returns
        /// the ribbon XML given in the add-in's .dna file.
        /// </summary>
        public virtual string GetCustomUI(string RibbonID) => "";
    }
}
