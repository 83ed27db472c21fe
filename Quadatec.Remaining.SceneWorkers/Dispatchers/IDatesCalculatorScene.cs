/*
 * View contract with a from date that can be read and set, and a second day, month and year read
 * back through the Calc members. It also has a mark chosen from the Marks list and the result
 * text.
 */
using System.Collections.Generic;

namespace Quadatec.Remaining.Dispatchers
{
    public interface IDatesCalculatorScene
    {
        List<int> Days { set; }
        List<int> Months { set; }
        List<int> Years { set; }
        List<string> Marks { set; }
        string CalcMark { get; }
        int FromDay { get; set; }
        int FromMonth { get; set; }
        int FromYear { get; set; }
        int CalcDay { get; }
        int CalcMonth { get; }
        int CalcYear { get; }
        string Result { set; }

        void Initialize();
        void ToastMessage(string message);
    }
}
