/*
 * Sign-up dialog contract used by SignupWorker: six text fields that it checks and sends, and the
 * toast, error, message and loading hooks it reports back through.
 */
namespace Quadatec.Remaining.Dispatchers
{
    public interface ISignupDialog
    {
        string TxtDisplayName { get; }
        string TxtSecAns { get; }
        string TxtSecQues { get; }
        string TxtPassword { get; }
        string TxtConfirmPassword { get; }
        string TxtUsername { get; }

        void Initialize();
        void Close();
        void ToastMessage(string message);
        void ViewError(string message);
        void ViewMessage(string title, string message);
        void ShowLoading();
        void HideLoading();
    }
}
