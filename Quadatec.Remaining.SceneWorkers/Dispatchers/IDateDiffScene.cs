/*
 * View contract for comparing two dates. The same day, month and year lists serve both the from
 * and to pickers, whose selections can be read and set, and Result takes the text to show.
 */
using System.Collections.Generic;

namespace Quadatec.Remaining.Dispatchers
{
    public interface IDateDiffScene
    {
        List<int> Days { set; }
        List<int> Months { set; }
        List<int> Years { set; }
        int FromDay { get; set; }
        int FromMonth { get; set; }
        int FromYear { get; set; }
        int ToDay { get; set; }
        int ToMonth { get; set; }
        int ToYear { get; set; }
        string Result { set; }

        void Initialize();
        void ToastMessage(string message);
    }
}
