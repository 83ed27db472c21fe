using System;
using System.Threading.Tasks;
using Quadatec.Remaining.SceneWorkers;
using Xunit;

namespace Quadatec.Remaining.Tests
{
    public class DatesManagerTests
    {
        [Fact]
        public async Task DifferenceIsInYearsMonthsAndDays()
        {
            // Going from 31 Jan 2020 to 1 Mar 2021, the expected split is 1 year, then 1 month,
            // then 1 day, with the title on its own first line.
            Assert.Equal("Duration\n1 years, 1 months, 1 days", await DatesManager.CalculateDiff(new DateTime(2020, 1, 31), new DateTime(2021, 3, 1), "Duration"));
        }

        [Fact]
        public async Task DateBehindIsCountedTheOtherWayUnderThePassedTitle()
        {
            var due = new DateTime(2020, 1, 31, 8, 0, 0);
            var now = new DateTime(2021, 3, 1, 10, 30, 0);

            // From 08:00 to 10:30 adds 2 hours, 30 minutes. With the fourth argument true, the
            // expected text also carries hours and minutes, and it is headed by the last argument
            // instead of the given title.
            Assert.Equal("Passed\n1 years, 1 months, 1 days, 2 hours, 30 minutes", await DatesManager.CalculateDiff(now, due, "Remaining", true, "Passed"));
            // Without the extra arguments, the same pair yields only years, months and days under
            // the given title.
            Assert.Equal("Duration\n1 years, 1 months, 1 days", await DatesManager.CalculateDiff(now, due, "Duration"));
        }
    }
}
