// Stand-in for the Trading Economics API: an HttpListener on 127.0.0.1 that answers the routes
// the add-in asks for with the rows of data.json's named sets that the path and dates select.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TEApi
{
    public class TEApiServer
    {
        // Each route names its set and, in braces, the field that each path segment filters on.
        private static readonly (string Route, string Set)[] Routes =
        {
            ("version", "version"),
            ("search/{term}", "search"),
            ("fred/counties/{State}", "counties"),
            ("markets/historical/{Symbol}", "markets"),
            ("markets/intraday/{Symbol}", "intraday"),
            ("markets/symbol/{Symbol}", "snapshot"),
            ("fred/historical/{Symbol}", "fredhist"),
            ("fred/snapshot/symbol/{Symbol}", "fred"),
            ("fred/snapshot/county/{County}", "fred"),
            ("fred/snapshot/state/{State}", "fred"),
            ("eurostat/historical/{Symbol}", "eurostathist"),
            ("eurostat/symbol/{Symbol}", "eurostat"),
            ("worldBank/symbol/{Symbol}", "worldbank"),
            ("comtrade/country/{Country1}/{Type}/{Category}", "comtrade"),
            ("financials/historical/{Symbol}/{Category}", "financials"),
            ("historical/country/{Country}/indicator/{Category}", "historical"),
            ("ratings/historical/{Country}", "ratings"),
        };

        private static readonly string[] SearchFields = { "s", "title", "country", "category" };

        private static readonly string[] DateFormats = { "dd/MM/yyyy", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd" };

        private readonly HttpListener _listener = new HttpListener();

        public TEApiServer(string dataPath)
        {
            using (var reader = new JsonTextReader(new StringReader(File.ReadAllText(dataPath))) { DateParseHandling = DateParseHandling.None })
                Data = JObject.Load(reader);
            // Serve the rows as of today: every date moves on by the whole days since the newest market row.
            int days = (DateTime.Today - Data["markets"].Max(r => DateTime.ParseExact((string)r["Date"], DateFormats[0], CultureInfo.InvariantCulture))).Days;
            foreach (var date in Data.PropertyValues().OfType<JArray>().SelectMany(set => set.OfType<JObject>()).Select(r => r.Property("Date") ?? r.Property("DateTime")).Where(p => p != null))
                foreach (var format in DateFormats)
                    if (DateTime.TryParseExact((string)date.Value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
                    {
                        date.Value = day.AddDays(days).ToString(format, CultureInfo.InvariantCulture);
                        break;
                    }
        }

        public JObject Data { get; }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            new TEApiServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json")).Start(port);
            Console.WriteLine("TE API stand-in on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(int port)
        {
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        public void Stop() => _listener.Close();

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(result);
                _listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return; // stopped
            }
            var request = context.Request;
            // Only the path and the d1 and d2 query values are read; the c key is ignored here,
            // whereas the Trading Economics API checks the client key passed in c.
            var answer = Answer(request.RawUrl.Split('?')[0], request.QueryString["d1"], request.QueryString["d2"]);
            var body = Encoding.UTF8.GetBytes(answer?.ToString(Formatting.None) ?? "{\"message\":\"No such route.\"}");
            context.Response.StatusCode = answer == null ? 404 : 200;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>The answer to a route, or null where no route matches.</summary>
        public JToken Answer(string path, string d1, string d2)
        {
            var segments = path.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            foreach (var (route, set) in Routes)
            {
                var parts = route.Split('/');
                if (parts.Length != segments.Length || parts.Where((p, i) => !p.StartsWith("{") && !p.Equals(segments[i], StringComparison.OrdinalIgnoreCase)).Any())
                    continue;
                if (set == "version") return Data[set];

                IEnumerable<JToken> rows = Data[set];
                for (int i = 0; i < parts.Length; i++)
                {
                    if (!parts[i].StartsWith("{")) continue;
                    string field = parts[i].Trim('{', '}'), segment = segments[i];
                    var items = segment.Split(',').Where(v => v.Length > 0).ToArray();
                    rows = field == "term"
                        ? rows.Where(r => SearchFields.Any(f => Text(r[f]).IndexOf(segment, StringComparison.OrdinalIgnoreCase) >= 0))
                        : rows.Where(r => items.Any(v => v.Equals("all", StringComparison.OrdinalIgnoreCase) || v.Equals(Text(r[field]), StringComparison.OrdinalIgnoreCase)));
                }
                return new JArray(rows.Where(r => InSpan(r["Date"] ?? r["DateTime"], d1, d2)));
            }
            return null;
        }

        private static string Text(JToken token) => token == null ? "" : token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);

        private static bool InSpan(JToken date, string d1, string d2)
        {
            if (date == null || !ToDate((string)date, out var day)) return true;
            return !(ToDate(d1, out var from) && day < from) && !(ToDate(d2, out var to) && day > to);
        }

        private static bool ToDate(string text, out DateTime date) =>
            DateTime.TryParseExact(text, DateFormats[0], CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
            || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
    }
}
