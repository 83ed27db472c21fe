/*
 * Checks the three date calculators by picking spinner values and typing numbers through Phone,
 * then reading the result label from the returned screen. Expected values are built from
 * DateTime.Today wherever the app starts from or compares with today, so they follow the date the
 * tests run on.
 */
using System;
using Xunit;

namespace Quadatec.Remaining.Tests
{
    public class CalculatorTests
    {
        [Fact]
        public void AgeCalculatorCountsTheLifeOfABirthDate()
        {
            using var phone = new Phone();
            phone.Start();
            // Day 1 of this month thirty years ago exists in every month, so the expected age is
            // exactly 30 years, 0 months, and one day less than today's day. For example, on the
            // 15th it is 14 days.
            var birth = new DateTime(DateTime.Today.Year - 30, DateTime.Today.Month, 1);
            var screen = phone.Do("tap btnAgeCalc", $"pick spnFrmYr {birth.Year}", $"pick spnFrmMnth {birth.Month}", $"pick spnFrmDy {birth.Day}");

            Assert.StartsWith("activity AgeCalculatorScene", screen);
            Assert.Contains($"lblRslt TextView \"You have lived for\\n30 years, 0 months, {DateTime.Today.Day - 1} days\"", screen);

            var future = new DateTime(DateTime.Today.Year, 12, 31);
            screen = phone.Do("pick spnFrmYr " + future.Year, "pick spnFrmMnth 12", "pick spnFrmDy 31");
            // On 31 December itself, midnight has already passed, so the lived-for wording is
            // expected. On every other day the date is still ahead.
            Assert.Contains(future > DateTime.Now ? "lblRslt TextView \"Awesome !\\nYou will be born after\\n" : "lblRslt TextView \"You have lived for\\n", screen);

            // With day 31 already picked, month 2 gives no valid date. The DateTime constructor
            // throws with this message, and the app shows it as a toast.
            phone.Do("pick spnFrmMnth 2");
            Assert.EndsWith("toast: Year, Month, and Day parameters describe an un-representable DateTime.", phone.Output);
        }

        [Fact]
        public void DurationCalculatorGivesTheDifferenceAndTheNowButtonsSetToday()
        {
            using var phone = new Phone();
            phone.Start();
            // The From day and month are left at their starting values. The expected 1 years, 2
            // months, 14 days is the span from 1 January 2000 to 15 March 2001.
            var screen = phone.Do("tap btnTimeCalcul", "pick SpnFrmYr 2000", "pick SpnToYr 2001", "pick SpnToMnth 3", "pick SpnToDy 15");

            Assert.StartsWith("activity DateDiffScene", screen);
            Assert.Contains("LblRslt TextView \"Duration\\n1 years, 2 months, 14 days\"", screen);

            var today = DateTime.Today;
            // Today's date measured from 1 January 2000 gives Year−2000 years, Month−1 months and
            // Day−1 days.
            screen = phone.Do("tap BtnToNw");
            Assert.Contains($"SpnToDy Spinner \"{today.Day}\"\n  SpnToMnth Spinner \"{today.Month}\"\n  SpnToYr Spinner \"{today.Year}\"", screen);
            Assert.Contains($"LblRslt TextView \"Duration\\n{today.Year - 2000} years, {today.Month - 1} months, {today.Day - 1} days\"", screen);

            // Setting From to today as well makes both ends equal, so all three parts are zero.
            screen = phone.Do("tap BtnFrmNw");
            Assert.Contains($"SpnFrmDy Spinner \"{today.Day}\"\n  SpnFrmMnth Spinner \"{today.Month}\"\n  SpnFrmYr Spinner \"{today.Year}\"", screen);
            Assert.Contains("LblRslt TextView \"Duration\\n0 years, 0 months, 0 days\"", screen);
        }

        [Fact]
        public void DatesCalculatorAddsAndSubtractsFromTodayAtStart()
        {
            using var phone = new Phone();
            phone.Start();
            var screen = phone.Do("tap btnDateCalcul");

            Assert.StartsWith("activity DatesCalculatorScene", screen);
            Assert.Contains($"spnFrmDy Spinner \"{DateTime.Today.Day}\"\n  spnFrmMnth Spinner \"{DateTime.Today.Month}\"\n  spnFrmYr Spinner \"{DateTime.Today.Year}\"", screen);
            Assert.Contains("lblRslt TextView \"Date:\\n" + DateTime.Today.ToString("dddd dd/MM/yyyy") + "\"", screen);

            // 1 January 2020 plus 2 years, 1 month and 10 days is 11 February 2022, a Friday. The
            // sign spinner starts at "+".
            screen = phone.Do("pick spnFrmDy 1", "pick spnFrmMnth 1", "pick spnFrmYr 2020", "type txtDys 10", "type txtMnths 1", "type txtYrs 2");
            Assert.Contains("spnMark Spinner \"+\"", screen);
            Assert.Contains("lblRslt TextView \"Date:\\nFriday 11/02/2022\"", screen);

            // Switching to "-" subtracts the same amounts in turn: 1 January 2018, then 1 December
            // 2017, then 21 November 2017, a Tuesday.
            screen = phone.Do("pick spnMark -");
            Assert.Contains("lblRslt TextView \"Date:\\nTuesday 21/11/2017\"", screen);
        }
    }
}
