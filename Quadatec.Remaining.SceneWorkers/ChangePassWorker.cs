/*
 * Handles the password dialog in one of two modes, chosen by the constructor. The first changes
 * the logged-in user's password using the old one. The second resets it after the forgot-password
 * flow using a user id and a security answer. Submit runs local checks, calls the matching
 * connector method and reads the JSON success flag. On success the user is logged out and the app
 * returns to the launcher.
 */
using Quadatec.Remaining.DatabaseGuy;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.Metadata;
using Newtonsoft.Json.Linq;
using System;

namespace Quadatec.Remaining.SceneWorkers
{
    public class ChangePassWorker
    {
        private readonly IChangePassDialog _dialog;
        private readonly Connector _dbGuy;
        private readonly bool _forget;
        private readonly long _id;
        private readonly string _secAns;

        public ChangePassWorker(IChangePassDialog changePassDialog)
        {
            _dialog = changePassDialog;
            _dbGuy = Data.Engine.DbGuy;
            _dialog.Initialize();
        }

        /// <summary>
        /// Reset mode fills the old-password field with a 17-character filler and disables it, so
        /// the old-password length check in Submit passes. ResetPassword does not receive that
        /// field.
        /// </summary>
        public ChangePassWorker(IChangePassDialog changePassDialog,long id,string secAns)
        {
            _dialog = changePassDialog;
            _dbGuy = Data.Engine.DbGuy;
            _dialog.Initialize();
            _forget = true;
            _id = id;
            _secAns = secAns;
            _dialog.TxtOldPass = "11111111111111111";
            _dialog.EnableOldPass = false;
        }

        /// <summary>
        /// Checks run in order: new password of at least 8 characters, old password of at least 8
        /// characters, then confirmation equal to the new one. Both new and confirm values are sent
        /// to the server.
        /// </summary>
        public async void Submit()
        {
            try
            {
                if (_dialog.TxtNewPass.Length<8)
                {
                    _dialog.ToastMessage("Password must be at least 8 characters");
                    return;
                }
                if (_dialog.TxtOldPass.Length < 8)
                {
                    _dialog.ToastMessage("Old password is invalid");
                    return;
                }
                if (_dialog.TxtNewPass != _dialog.TxtConfirmPass)
                {
                    _dialog.ToastMessage("New password and confirm password don't match");
                    return;
                }
                _dialog.ShowLoading();
                string r;
                if (_forget)
                {
                    r = await _dbGuy.ResetPassword(_id, _secAns, _dialog.TxtNewPass, _dialog.TxtConfirmPass);
                }
                else
                {
                    r = await _dbGuy.UpdatePassword(_dialog.TxtOldPass, _dialog.TxtNewPass, _dialog.TxtConfirmPass, Data.Engine.User.Token);
                }

                JObject result = JObject.Parse(r);
                _dialog.HideLoading();
                if (!result.Value<bool>("success"))
                {
                    try
                    {
                        // The error object's values are formatted by the connector; if that
                        // throws, the "error" value is shown as a plain string.
                        _dialog.ToastMessage(await _dbGuy.OrganizeResponseError(result.Value<JObject>("error").Values()));
                    }
                    catch
                    {
                        _dialog.ToastMessage(result.Value<string>("error"));
                    }
                    return;
                }
                _dialog.ToastMessage("Password updated\nPlease relogin with the new password");
                _dialog.Close();
                // Logout runs after the dialog closes, using the dialog's files directory, and
                // only then does the scene move to the launcher.
                await Data.Engine.LogOut(_dialog.FilesDir);
                _dialog.FinishAndMoveToLauncher();
            }
            catch (Exception e)
            {
                _dialog.HideLoading();
                _dialog.ShowError(e.Message);
            }
        }

        /// <summary>
        /// In reset mode, cancelling replaces the current user with one whose token is empty.
        /// </summary>
        public void Cancel()
        {
            if (_forget)
            {
                Data.Engine.User = new Models.ViewModels.UserBasic { Token = "" };
            }
            _dialog.Close();
        }
    }
}
