using System;

namespace id.go.torlator.fenlerio.khebat.Helper.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The date as MySQL writes it, e.g. 2026-12-14.
        /// </summary>
        public static string ToMySqlDate(this DateTime date) => date.ToString("yyyy-MM-dd");
    }
}
