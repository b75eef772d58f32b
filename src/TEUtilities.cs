/*
 * Nests three enumerations, for error categories, request kinds and user roles, in one class that
 * otherwise has just an empty constructor.
 */
namespace CYBERO
{
    public class TEEnum
    {
        public TEEnum() { }

        public enum TEErrorType
        {
            URL,
            Columns,
            Status,
            Error,
            Exception,
            WebException,
            Other
        }

        public enum TERequestType
        {
            Indicators,
            Historical,
            Calendar,
            Markets,
            MarketsDaily, 
            MarketsIntraday,
            Forecasts,
            RatingsLatest,
            RatingsHistorical,
            Other
        }

        /// <summary>
        /// Values count up from 0, so a default TEUserRole is Anonymous.
        /// </summary>
        public enum TEUserRole
        {
            Anonymous,
            Guest,
            Free,
            Premium
        }
    }


}
