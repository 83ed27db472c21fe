/*
 * Record viewer contract: labels for one record's title, details, due date and remaining time, the
 * index of the shown record, the states of the previous and next buttons, and an edit dialog that
 * receives the record.
 */
using Quadatec.Remaining.Models.ViewModels;

namespace Quadatec.Remaining.Dispatchers
{
    public interface IRecordViewer
    {
        string LblTitle { set; }
        string LblDetails { set; }
        string LblDueDate { set; }
        string LblRemaining { set; }
        int RecordIndx { get; set; }
        bool BtnPrevEnabled { set; }
        bool BtnNextEnabled { set; }
        bool Active { set; }

        void Initialize();
        void ShowLoading();
        void HideLoading();
        void ViewError(string message);
        void Close();
        void ShowEditDialog(RecordBasic record);
    }
}
