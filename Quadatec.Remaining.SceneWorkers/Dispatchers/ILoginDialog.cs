/*
 * Login dialog contract: it reads the username and password, receives the Update3_0Passed flag,
 * opens the sign-up or forget dialogs, and reports LoggedIn.
 */
namespace Quadatec.Remaining.Dispatchers
{
    public interface ILoginDialog
    {
        string TxtPassword { get; }
        string TxtUsername { get; }
        bool Update3_0Passed { set; }

        void Initialize();
        void Close();
        void ToastMessage(string message);
        void ViewError(string message);
        void ShowSignUpDialog();
        void ShowForgetDialog();
        void LoggedIn();
        void ShowLoading();
        void HideLoading();
    }
}
