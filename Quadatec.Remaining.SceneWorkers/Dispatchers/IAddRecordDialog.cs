/*
 * View contract for adding a record. The caller fills the day, month, year, hour and minute
 * spinner lists and reads the chosen values back as plain integers. There are also the title and
 * details texts and the loading, toast, error and close hooks.
 */
using System.Collections.Generic;

namespace Quadatec.Remaining.Dispatchers
{
    public interface IAddRecordDialog
    {
        string TxtTitle { get; set; }
        string TxtDetails { get; set; }
        List<int> SpnDays { set; }
        List<int> SpnMonths { set; }
        List<int> SpnYears { set; }
        List<int> SpnHours { set; }
        List<int> SpnMinutes { set; }
        int Day { get; set; }
        int Month { get; set; }
        int Year { get; set; }
        int Hour { get; set; }
        int Minute { get; set; }

        void Initialize();
        void ToastMessage(string message);
        void ViewError(string message);
        void Close();
        void ShowLoading();
        void HideLoading();
    }
}
