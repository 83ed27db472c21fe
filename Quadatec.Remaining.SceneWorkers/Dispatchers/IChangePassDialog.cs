/*
 * Change-password dialog contract: old, new and confirm texts, the files directory, a switch for
 * the old-password field, and a way to finish and return to the launcher.
 */
namespace Quadatec.Remaining.Dispatchers
{
    public interface IChangePassDialog
    {
        string TxtOldPass { get; set; }
        string TxtNewPass { get; }
        string TxtConfirmPass { get; }
        string FilesDir { get; }
        bool EnableOldPass { set; }

        void Initialize();
        void ToastMessage(string message);
        void ShowError(string message);
        void Close();
        void ShowLoading();
        void HideLoading();
        void FinishAndMoveToLauncher();
    }
}
