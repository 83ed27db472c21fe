/*
 * Home screen contract: it sets the display name and opens the change-password, add-record and
 * sort views, or a record, which ViewRecord picks by list index.
 */
namespace Quadatec.Remaining.Dispatchers
{
    public interface IHomeScreen
    {
        string LblDisplayName { set; }

        void Initialize();
        void ShowLoading();
        void HideLoading();
        void ViewError(string message);
        void FinishAndMoveToLauncher();
        void ShowChangePassword();
        void ShowAddRecord();
        void ViewRecord(int indx);
        void ShowSortDialog();
    }
}
