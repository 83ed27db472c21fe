/*
 * Checks SortMethod parsing, range checks, round-tripping and equality. As the cases show, an
 * unreadable column or direction character falls back to '1' on its own, and any other shape of
 * string falls back to "11" as a whole.
 */
using System;
using Quadatec.Remaining.Models;
using Xunit;

namespace Quadatec.Remaining.Tests
{
    public class SortMethodTests
    {
        [Theory]
        [InlineData(null, "11")]
        [InlineData("121", "11")]
        [InlineData("92", "12")]
        [InlineData("2x", "21")]
        public void ParseFallsBackToDueDateAscendingForWhatItCannotRead(string value, string expected)
        {
            Assert.Equal(expected, SortMethod.Parse(value).ToString());
        }

        [Theory]
        [InlineData('3', SortMethod.ASC)]
        [InlineData(SortMethod.DUE_DATE, '0')]
        public void CreateRefusesValuesOutOfRange(char column, char direction)
        {
            // '3' is outside the columns and '0' is outside the directions, so Create throws for
            // either.
            Assert.Throws<ArgumentException>(() => SortMethod.Create(column, direction));
        }

        [Fact]
        public void ToStringParsesBackToAnEqualMethod()
        {
            var method = SortMethod.Create(SortMethod.DATE_ADDED, SortMethod.DESC);

            Assert.True(SortMethod.Parse(method.ToString()) == method);
            Assert.True(method != SortMethod.Create(SortMethod.DATE_ADDED, SortMethod.ASC));
            // Date added maps to the "id" column, and a descending method maps to "DESC".
            Assert.Equal(("id", "DESC"), (method.Column, method.Direction));
        }
    }
}
