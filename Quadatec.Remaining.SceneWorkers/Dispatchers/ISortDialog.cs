/*
 * Contract that SortDialog implements for SortWorker: the option lists, the selected indexes, and
 * the files directory where the choice is saved.
 */
using System.Collections.Generic;

namespace Quadatec.Remaining.Dispatchers
{
    public interface ISortDialog
    {
        List<string> Columns { set; }
        List<string> Directions { set; }
        int Column { get; set; }
        int Direction { get; set; }
        string FilesDir { get; }

        void Initialize();
        void Close();
        void ViewError(string message);
    }
}
