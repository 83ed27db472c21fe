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
        private readonly ILoginDialog _scene;
        private readonly Connector _dbGuy;
        private readonly string _environmentPath;

        public LoginWorker(ILoginDialog loginDialog, string environmentPath)
        {
            _scene = loginDialog;
            _dbGuy = Data.Engine.DbGuy;
            _environmentPath = environmentPath;
            _scene.Initialize();
        }

        public void RegisterNewUser()
        {
            _scene.ShowSignUpDialog();
            _scene.Close();
        }

        public void ForgetPassword()
        {
            _scene.ShowForgetDialog();
            _scene.Close();
        }

        public async void SubmitLogin()
        {
            try
            {
                if ((string.IsNullOrEmpty(_scene.TxtPassword) || string.IsNullOrEmpty(_scene.TxtUsername)))
                {
                    _scene.ToastMessage("Please enter your username and password first");
                    return;
                }
                _scene.ShowLoading();
                var login = JObject.Parse(await _dbGuy.Login(_scene.TxtUsername, _scene.TxtPassword));
                if (!login.Value<bool>("success"))
                {
                    _scene.ToastMessage(login.Value<string>("error"));
                    _scene.HideLoading();
                    return;
                }
                Data.Engine.User = new UserBasic()
                {
                    Token = login.Value<JObject>("data").Value<string>("token"),
                    DisplayName = login.Value<JObject>("data").Value<string>("profile_name")
                };
                await Data.Engine.SaveMetadata(_environmentPath);
                _scene.Update3_0Passed = true;
                _scene.HideLoading();
                _scene.Close();
                _scene.LoggedIn();
            }
            catch(Exception e)
            {
                _scene.HideLoading();
                _scene.ViewError(e.Message);
            }
        }

    }
}
