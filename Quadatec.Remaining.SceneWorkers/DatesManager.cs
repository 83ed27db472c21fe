/*
 * Supplies the integer ranges the date spinners list, and formats the gap between two dates as
 * years, months and days. The year lists are rebuilt from the current year on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Quadatec.Remaining.SceneWorkers
{
    public static class DatesManager
    {
        public static List<int> Days => Enumerable.Range(1, 31).ToList();
        public static List<int> Months => Enumerable.Range(1, 12).ToList();
        public static List<int> Hours => Enumerable.Range(0, 24).ToList();
        public static List<int> Minutes => Enumerable.Range(0, 60).ToList();

        /// <summary>
        /// 101 values, from the current year up to 100 years later.
        /// </summary>
        public static List<int> HundredYearsFromNow => Enumerable.Range(DateTime.Now.Year, 101).ToList();
        public static List<int> BirthYears => Enumerable.Range(DateTime.Now.Year - 100, 101).ToList();
        /// <summary>
        /// 201 values, from 100 years before the current year to 100 years after it.
        /// </summary>
        public static List<int> AbsoluteYears => Enumerable.Range(DateTime.Now.Year - 100, 201).ToList();

        public static async Task<string> CalculateDiff(DateTime from, DateTime to, string title, bool withTime = false, string passedTitle = null)
        {
            return await Task.Run(() =>
            {
                // Counted the other way when the date is already behind
                if (to < from)
                {
                    title = passedTitle ?? title;
                    (from, to) = (to, from);
                }

                // Example: from 31 January to 1 March of a non-leap year gives 2 here.
                // AddMonths(2) lands on 31 March, which is past the end, so months drops to 1.
                // AddMonths(1) clamps to 28 February, which leaves 1 day, and the text reads 0
                // years, 1 months, 1 days.
                int months = (to.Year - from.Year) * 12 + to.Month - from.Month;
                if (from.AddMonths(months) > to)
                {
                    months--;
                }
                // Less than one month always remains here, so its Days, Hours and Minutes give the
                // last parts.
                TimeSpan rest = to - from.AddMonths(months);

                var diff = $"{title}\n{months / 12} years, {months % 12} months, {rest.Days} days";
                return withTime ? diff + $", {rest.Hours} hours, {rest.Minutes} minutes" : diff;
            });
        }
    }
}
