/*
 * First step of password recovery. GetUserData looks up the username on the server, shows the
 * security question and keeps the user id. Submit then closes this dialog and opens the reset
 * dialog with that id and the typed answer. The answer is not checked here; it is passed on for
 * the reset call.
 */
using Quadatec.Remaining.DatabaseGuy;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.Metadata;
using Newtonsoft.Json.Linq;
using System;

namespace Quadatec.Remaining.SceneWorkers
{
    public class ForgetWorker
    {
        private readonly IForgetDialog _dialog;
        private readonly Connector _dbGuy;
        /// <summary>
        /// Stays 0 until GetUserData succeeds.
        /// </summary>
        private long id;

        public ForgetWorker(IForgetDialog forgetDialog)
        {
            _dialog = forgetDialog;
            _dbGuy = Data.Engine.DbGuy;
            _dialog.Initialize();
        }

        public void Submit()
        {
            _dialog.HideLoading();
            _dialog.Close();
            _dialog.ShowResetPassword(id, _dialog.TxtSecAns);
        }

        public void Cancel()
        {
            _dialog.Close();
        }

        /// <summary>
        /// Apostrophes are stripped before both the length check and the lookup; fewer than 5
        /// remaining characters are rejected. Answering is disabled at the start and enabled again
        /// only after a successful lookup.
        /// </summary>
        public async void GetUserData()
        {
            try
            {
                _dialog.AnsweringEnabled = false;
                if (_dialog.TxtUsername.Replace("'", "").Length < 5)
                {
                    _dialog.ToastMessage("Please enter a valid username");
                    return;
                }
                _dialog.ShowLoading();
                JObject data = JObject.Parse(await _dbGuy.GetUserDetails(_dialog.TxtUsername.Replace("'","")));
                if (!data.Value<bool>("success"))
                {
                    _dialog.ToastMessage(data.Value<string>("error"));
                    _dialog.HideLoading();
                    return;
                }
                _dialog.AnsweringEnabled = true;
                _dialog.LblSecQues = data.Value<JObject>("data").Value<string>("sec_ques");
                id = data.Value<JObject>("data").Value<long>("id");
                _dialog.FocusAnswer();
                _dialog.HideLoading();
            }
            catch (Exception e)
            {
                _dialog.HideLoading();
                _dialog.ShowError(e.Message);
            }
        }
    }
}
