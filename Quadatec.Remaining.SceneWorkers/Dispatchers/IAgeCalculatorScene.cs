/*
 * Age calculator view: the caller fills the day, month and year lists, reads the chosen birth date
 * as integers and writes the result text.
 */
using System.Collections.Generic;

namespace Quadatec.Remaining.Dispatchers
{
    public interface IAgeCalculatorScene
    {
        List<int> Days { set; }
        List<int> Months { set; }
        List<int> Years { set; }
        int BirthDay { get; }
        int BirthMonth { get; }
        int BirthYear { get; }
        string Result { set; }

        void Initialize();
        void ToastMessage(string message);
    }
}
