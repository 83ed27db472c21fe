/*
 * Checks the sign-up fields read from an ISignupDialog and creates the account through the shared
 * database connector. The constructor calls Initialize on the dialog, so the view must be ready
 * for that when the worker is made. Submit shows loading around the AddUser call and parses the
 * JSON reply. It then either shows the error or closes the dialog with a welcome message, and any
 * exception hides loading and shows its message.
 */
using Quadatec.Remaining.DatabaseGuy;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.Metadata;
using Quadatec.Remaining.Models.DatabaseModels;
using Newtonsoft.Json.Linq;
using System;

namespace Quadatec.Remaining.SceneWorkers
{
    public class SignupWorker
    {
        private readonly ISignupDialog _dialog;
        private readonly Connector _dbGuy;

        public SignupWorker(ISignupDialog signupDialog)
        {
            _dialog = signupDialog;
            _dbGuy = Data.Engine.DbGuy;
            _dialog.Initialize();
        }

        /// <summary>
        /// Being async void, it can't be awaited by callers, so every failure is caught here and
        /// shown on the dialog.
        /// </summary>
        public async void Submit()
        {
            try
            {
                // Confirm password is not in this list; an empty one is caught by the match check
                // below.
                if (string.IsNullOrEmpty(_dialog.TxtUsername) || string.IsNullOrEmpty(_dialog.TxtPassword) || string.IsNullOrEmpty(_dialog.TxtDisplayName)
                    || string.IsNullOrEmpty(_dialog.TxtSecQues) || string.IsNullOrEmpty(_dialog.TxtSecAns))
                {
                    _dialog.ToastMessage("Please fill in all the fields");
                    return;
                }
                // This runs before the match check, so a short password is reported even when the
                // two entries differ.
                if (_dialog.TxtPassword.Length < 8)
                {
                    _dialog.ToastMessage("Password must be at least 8 characters");
                    return;
                }
                if (_dialog.TxtPassword != _dialog.TxtConfirmPassword)
                {
                    _dialog.ToastMessage("Password and confirm password don't match");
                    return;
                }
                _dialog.ShowLoading();
                // The username is passed as its own argument, not inside the User.
                JObject result = JObject.Parse(await _dbGuy.AddUser(new User
                {
                    DisplayName = _dialog.TxtDisplayName,
                    Password = _dialog.TxtPassword,
                    ConfPassword = _dialog.TxtConfirmPassword,
                    SecQues = _dialog.TxtSecQues,
                    SecAns = _dialog.TxtSecAns
                }, _dialog.TxtUsername));
                _dialog.HideLoading();
                if (!result.Value<bool>("success"))
                {
                    string error;
                    try
                    {
                        // When error is an object, its values are joined into one message. If it
                        // is not an object this call fails, and the catch reads error as plain
                        // text.
                        error = await _dbGuy.OrganizeResponseError(result.Value<JObject>("error").Values());
                    }
                    catch
                    {
                        error = result.Value<string>("error");
                    }
                    _dialog.ViewError(error);
                    return;
                }
                _dialog.Close();
                _dialog.ViewMessage("Welcome", "Your account has been created\nPlease login");
            }
            catch (Exception e)
            {
                _dialog.HideLoading();
                _dialog.ViewError(e.Message);
            }
        }

        public void Cancel()
        {
            _dialog.Close();
        }
    }
}
