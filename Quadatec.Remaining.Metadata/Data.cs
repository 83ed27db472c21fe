/*
 * Stores a user token and a sort method in a three-line text file ("v4", token, sorter) and loads
 * them back into one shared instance reached through Engine. Loading first saves when the file is
 * missing, and deletes and reloads when the first line isn't "v4" or the line count isn't three.
 * Logging out blanks the token, saves, then clears Records.
 */
using Quadatec.Remaining.DatabaseGuy;
using Quadatec.Remaining.Models;
using Quadatec.Remaining.Models.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Quadatec.Remaining.Metadata
{
    public class Data
    {
        const string FILE_NAME = "data.dat";

        public UserBasic User { get; set; }
        public Connector DbGuy { get; }
        /// <summary>
        /// User must be set first, for example by LoadMetadata or FormatMetadata.
        /// </summary>
        public bool UserTokenAvailable => !string.IsNullOrEmpty(User.Token);

        public static Data Engine { get; } = new Data();

        public List<RecordBasic> Records { get; }
        public SortMethod Sorter { get; set; }

        private Data() { DbGuy = new Connector(); Records = new List<RecordBasic>(); }

        public async Task LoadMetadata(string filePath)
        {
            await Task.Run(async () =>
            {
                // Prepare data.dat if necessary
                if (!File.Exists(Path.Combine(filePath, FILE_NAME)))
                {
                    await SaveMetadata(filePath);
                }

                // ReadLines is lazy, so each ElementAt and Count below opens and reads the file
                // again.
                var file = File.ReadLines(Path.Combine(filePath, FILE_NAME));

                // Version (and If Corrupt)
                if (file.ElementAt(0) != "v4" || file.Count() != 3)
                {
                    // "Corrupted" version or data, delete and remake before retrying
                    File.Delete(Path.Combine(filePath, FILE_NAME));
                    // After the delete, the retry takes the missing-file branch and rebuilds the
                    // file from the current User and Sorter.
                    await LoadMetadata(filePath);
                    return;
                }


                // User Token
                User = new UserBasic { Token = file.ElementAt(1).Trim() };

                // Sorter
                Sorter = SortMethod.Parse(file.ElementAt(2).Trim());

            });
        }

        public async Task FormatMetadata(string filePath)
        {
            User = new UserBasic { Token = "" };
            await SaveMetadata(filePath);
        }

        public async Task SaveMetadata(string filePath)
        {
            await Task.Run(() =>
            {
                // No Matter what, this method needs to ensure that this file will always be here

                // v4: The file does not contain the username
                File.WriteAllText(Path.Combine(filePath, FILE_NAME), $"v4\n{User?.Token}\n{Sorter}\n");
            });
        }

        public async Task LogOut(string filesDir)
        {
            // This changes the shared User object itself.
            User.Token = "";
            await SaveMetadata(filesDir);
            Records.Clear();
        }
    }
}
