/*
 * Backs the login dialog. It can hand off to the sign-up or forgot-password dialogs. SubmitLogin
 * sends the credentials to the server, stores the returned token and profile name as the current
 * user, saves metadata and reports the login.
 */
using Quadatec.Remaining.DatabaseGuy;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.Metadata;
using Quadatec.Remaining.Models.ViewModels;
using Newtonsoft.Json.Linq;
using System;

namespace Quadatec.Remaining.SceneWorkers
{
    public class LoginWorker
    {
        private readonly ILoginDialog _dialog;
        private readonly Connector _dbGuy;
        private readonly string _environmentPath;

        public LoginWorker(ILoginDialog loginDialog, string environmentPath)
        {
            _dialog = loginDialog;
            _dbGuy = Data.Engine.DbGuy;
            _environmentPath = environmentPath;
            _dialog.Initialize();
        }

        /// <summary>
        /// The next dialog is shown before this one closes; ForgetPassword follows the same order.
        /// </summary>
        public void RegisterNewUser()
        {
            _dialog.ShowSignUpDialog();
            _dialog.Close();
        }

        public void ForgetPassword()
        {
            _dialog.ShowForgetDialog();
            _dialog.Close();
        }

        /// <summary>
        /// Both fields are required. A server refusal shows its error as a toast and keeps the
        /// dialog open. On success, metadata is saved to the environment path before
        /// Update3_0Passed is set, so the launcher check passes next time.
        /// </summary>
        public async void SubmitLogin()
        {
            try
            {
                if (string.IsNullOrEmpty(_dialog.TxtPassword) || string.IsNullOrEmpty(_dialog.TxtUsername))
                {
                    _dialog.ToastMessage("Please enter your username and password first");
                    return;
                }
                _dialog.ShowLoading();
                var login = JObject.Parse(await _dbGuy.Login(_dialog.TxtUsername, _dialog.TxtPassword));
                if (!login.Value<bool>("success"))
                {
                    _dialog.ToastMessage(login.Value<string>("error"));
                    _dialog.HideLoading();
                    return;
                }
                Data.Engine.User = new UserBasic()
                {
                    Token = login.Value<JObject>("data").Value<string>("token"),
                    DisplayName = login.Value<JObject>("data").Value<string>("profile_name")
                };
                await Data.Engine.SaveMetadata(_environmentPath);
                _dialog.Update3_0Passed = true;
                _dialog.HideLoading();
                _dialog.Close();
                _dialog.LoggedIn();
            }
            catch(Exception e)
            {
                _dialog.HideLoading();
                _dialog.ViewError(e.Message);
            }
        }

    }
}
