/*
 * Password recovery contract: the username and answer are read, the question label and answering
 * switch are set, and ShowResetPassword receives an id and the answer.
 */
namespace Quadatec.Remaining.Dispatchers
{
    public interface IForgetDialog
    {
        string LblSecQues { set; }
        string TxtSecAns { get; }
        string TxtUsername { get; }
        bool AnsweringEnabled { set; }

        void Initialize();
        void Close();
        void ToastMessage(string message);
        void ShowError(string message);
        void FocusAnswer();
        void ShowResetPassword(long id, string secAns);
        void ShowLoading();
        void HideLoading();
    }
}
