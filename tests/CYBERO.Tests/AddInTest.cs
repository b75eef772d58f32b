/*
 * Base class for the add-in tests. Its static constructor starts a TEApiServer on a free loopback
 * port, points helperClass.host at it and loads the add-in, so every test shares one server, one
 * Excel application and one ribbon. Each test instance then resets that shared state: it installs
 * a Windows Forms synchronization context so awaited handlers resume on this thread, uses the
 * invariant culture, clears A1:Z80, makes B2 active, and empties the history file and
 * TERibbon.myFormulasDict. Dispose closes any forms still open. Parallel runs are turned off for
 * the assembly because all of this state is static.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CYBERO;
using ExcelDna.Integration;
using ExcelStub;
using TEApi;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CYBERO.Tests
{
    /// <summary>The add-in loaded into the Excel stand-in, as the host loads it, against the API stand-in.</summary>
    public abstract class AddInTest : IDisposable
    {
        protected static readonly TEApiServer Api;
        protected static readonly Excel.Application App = (Excel.Application)ExcelDnaUtil.Application;
        protected static readonly string HistoryPath = AppDomain.CurrentDomain.BaseDirectory + "\\FormulaHistoric.txt";

        static AddInTest()
        {
            // Binding to port 0 lets the OS choose a free port; the probe is stopped so that the
            // server can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Api = new TEApiServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
            Api.Start(port);
            helperClass.host = "http://127.0.0.1:" + port + "/";
            AddIn.Load(typeof(TERibbon).Assembly);
        }

        protected AddInTest()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            ClearSheet();
            App.ActiveCell = Sheet.Range["B2"];
            updateHistoric.clearHistoricFile();
            TERibbon.myFormulasDict.Clear();
        }

        public void Dispose()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().ToList()) form.Close();
        }

        protected static Excel.Worksheet Sheet => App.ActiveSheet;

        protected static void ClearSheet() => Sheet.Range["A1", "Z80"].Value = null;

        protected static string Formula(string address) => (string)Sheet.Range[address].Formula;

        protected static object Value(string address) => Sheet.Range[address].Value;

        protected static string[] History() => File.ReadAllLines(HistoryPath);

        /// <summary>Lets the message loop run until the condition holds.</summary>
        protected static void Pump(Func<bool> done, string what)
        {
            // Waits at most 20 seconds, pumping the message loop every 10 ms so that continuations
            // posted to the Windows Forms context and queued formula work can run; on timeout the
            // final assert fails and names what was awaited.
            var until = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done(), "waited in vain for " + what);
        }

        /// <summary>Opens a dialog through the ribbon's action, as its button does.</summary>
        protected static T Open<T>(string action) where T : Form
        {
            // Calls the named public ribbon method with a null control, then returns the most
            // recently opened form of type T.
            helperClass.ribbon.GetType().GetMethod(action).Invoke(helperClass.ribbon, new object[] { null });
            return Application.OpenForms.OfType<T>().Last();
        }

        /// <summary>
        /// Calls a private handler directly with a null sender and EventArgs.Empty, so it runs
        /// without the control being clicked.
        /// </summary>
        protected static void Click(object form, string handler) =>
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });

        /// <summary>
        /// Reads a private instance field by name, which lets a test reach a dialog's controls.
        /// </summary>
        protected static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }
}
