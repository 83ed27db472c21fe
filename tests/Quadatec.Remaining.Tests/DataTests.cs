/*
 * Checks how Data.Engine keeps the user token and the sort method in data.dat under a given
 * folder. A missing file, an older version or a file missing a line is rewritten as a bare
 * version-4 file with no token. A token and sorter that were saved come back on a later load. The
 * constructor clears the shared static user and sorter so that one test's values cannot reach the
 * next.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Quadatec.Remaining.Metadata;
using Quadatec.Remaining.Models;
using Quadatec.Remaining.Models.ViewModels;
using Xunit;

namespace Quadatec.Remaining.Tests
{
    public class DataTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own temporary folder
        /// and never reads another test's file.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "remaining-" + Guid.NewGuid().ToString("N"))).FullName;
        private string File => Path.Combine(_folder, "data.dat");

        public DataTests()
        {
            Data.Engine.User = null;
            Data.Engine.Sorter = null;
        }

        [Fact]
        public async Task FirstRunWritesVersion4WithoutToken()
        {
            await Data.Engine.LoadMetadata(_folder);

            // The file holds a version line, a token line and a sort line. The blank sort line
            // loads as the default "11", as asserted below.
            Assert.Equal("v4\n\n\n", System.IO.File.ReadAllText(File));
            Assert.False(Data.Engine.UserTokenAvailable);
            Assert.Equal("11", Data.Engine.Sorter.ToString());
        }

        [Theory]
        [InlineData("v3\ntoken\n22\n")]
        [InlineData("v4\ntoken\n")]
        public async Task CorruptFileIsRemade(string content)
        {
            System.IO.File.WriteAllText(File, content);

            await Data.Engine.LoadMetadata(_folder);

            Assert.Equal("v4\n\n\n", System.IO.File.ReadAllText(File));
            Assert.False(Data.Engine.UserTokenAvailable);
        }

        [Fact]
        public async Task TokenAndSorterComeBackAfterSaving()
        {
            Data.Engine.User = new UserBasic { Token = "abc" };
            Data.Engine.Sorter = SortMethod.Create(SortMethod.DATE_ADDED, SortMethod.DESC);
            await Data.Engine.SaveMetadata(_folder);
            Data.Engine.User = null;
            Data.Engine.Sorter = null;

            await Data.Engine.LoadMetadata(_folder);

            Assert.Equal("abc", Data.Engine.User.Token);
            Assert.Equal(SortMethod.Create(SortMethod.DATE_ADDED, SortMethod.DESC), Data.Engine.Sorter);
        }
    }
}
