/*
 * A plain holder of text, date, number and flag values for one ticker record, with no logic: every
 * member is an auto-property with a public getter and setter, so callers fill and read it directly
 * and nothing checks or links the values.
 */
using System;

namespace CYBERO
{
    /// <summary>
    /// Every value-type property is nullable, so a record can leave any date, number or flag unset
    /// as null rather than a default such as zero or false; strings are likewise null until
    /// assigned.
    /// </summary>
    public class Ticker
    {
        public string URL { get; set; }
        public string Symbol { get; set; }
        public string Ticker1 { get; set; }
        public string Country { get; set; }
        public string Category { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public string Present { get; set; }
        public string Past { get; set; }
        public string Future { get; set; }
        public string Definition { get; set; }
        public string Notes { get; set; }
        public string Keywords { get; set; }

        public string Unit { get; set; }
        public string Currency { get; set; }
        public string Frequency { get; set; }
        public string Adjustment { get; set; }
        public string Source { get; set; }
        public string SourceURL { get; set; }
        public string SourceNotes { get; set; }

        /// <summary>
        /// Most values here sit beside a nullable date, though AverageValue has none; each half of
        /// a pair is set on its own, so one can be null while the other holds a value.
        /// </summary>
        public DateTime? FirstValueDate { get; set; }
        public decimal? FirstValue { get; set; }
        public DateTime? LatestValueDate { get; set; }
        public decimal? LatestValue { get; set; }
        public DateTime? PreviousValueDate { get; set; }
        public decimal? PreviousValue { get; set; }
        public DateTime? HighestValueDate { get; set; }
        public decimal? HighestValue { get; set; }
        public DateTime? LowestValueDate { get; set; }
        public decimal? LowestValue { get; set; }
        public decimal? AverageValue { get; set; }
        public DateTime? ForecastDate { get; set; }

        /// <summary>
        /// These forecast values are separate nullable decimals; this class computes none of them
        /// from another or from ForecastDate.
        /// </summary>
        public decimal? ForecastValue { get; set; }
        public decimal? ForecastValue1 { get; set; }
        public decimal? ForecastValue2 { get; set; }
        public decimal? ForecastValue3 { get; set; }
        public decimal? ForecastValue1Q { get; set; }
        public decimal? ForecastValue2Q { get; set; }
        public decimal? ForecastValue3Q { get; set; }
        public decimal? ForecastValue4Q { get; set; }
        public decimal? ForecastValue5Q { get; set; }
        public DateTime? ForecastLastUpdate { get; set; }

        public string HistoricalDataSymbol { get; set; }
        public string Datastream { get; set; }
        public string Eikon { get; set; }
        public string Yahoo { get; set; }
        public string Google { get; set; }
        public string Bloomberg { get; set; }
        public string IECONOMICS { get; set; }
        public string TradingView { get; set; }
        public string Chart { get; set; }

        public string OldTicker { get; set; }
        public string CategoryGroup { get; set; }
        public int? CategoryImportance { get; set; }
        public int? Importance { get; set; }
        public string Analyst { get; set; }
        public string Subtitle { get; set; }

        /// <summary>
        /// A null flag here is not the same as false, so code reading it must choose how to treat
        /// an unset value, for example with ?? false.
        /// </summary>
        public bool? IsVisible { get; set; }
        public bool? IsAutomatic { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? LastUpdate { get; set; }
        public bool? IsDiscontinued { get; set; }
        public int? ForecastFormula { get; set; }
        /// <summary>
        /// A byte? holds 0 to 255 or null; assigning a larger int needs an explicit cast, which
        /// wraps in an unchecked context or throws in a checked one.
        /// </summary>
        public byte? estimates { get; set; }
        public byte? forecasts { get; set; }
        public bool? alerts { get; set; }
        public decimal? STD { get; set; }

        /// <summary>
        /// The same byte? range and cast rule apply here as for estimates and forecasts.
        /// </summary>
        public byte? Calendar { get; set; }
    }
}
