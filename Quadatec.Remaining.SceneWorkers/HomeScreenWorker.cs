/*
 * Backs the home screen: it shows the current user's display name, forwards navigation requests to
 * the scene and runs logout with a loading indicator.
 */
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.Metadata;
using System;

namespace Quadatec.Remaining.SceneWorkers
{
    public class HomeScreenWorker
    {
        readonly IHomeScreen _scene;

        public HomeScreenWorker(IHomeScreen homeScreen)
        {
            _scene = homeScreen;
            _scene.Initialize();
            // The name comes from the shared user set by login or by the token check in
            // LauncherWorker.
            _scene.LblDisplayName = Data.Engine.User.DisplayName;
        }

        /// <summary>
        /// The scene moves to the launcher only after LogOut succeeds; on failure it stays and
        /// shows the error.
        /// </summary>
        public async void Logout(string filesDir)
        {
            try
            {
                _scene.ShowLoading();
                await Data.Engine.LogOut(filesDir);
                _scene.HideLoading();
                _scene.FinishAndMoveToLauncher();
            }
            catch(Exception e)
            {
                _scene.HideLoading();
                _scene.ViewError(e.Message);
            }
        }

        public void ChangePassword()
        {
            _scene.ShowChangePassword();
        }

        public void ShowAddRecord()
        {
            _scene.ShowAddRecord();
        }

        public void ViewRecord(int position)
        {
            _scene.ViewRecord(position);
        }

        public void ShowSortDialog()
        {
            _scene.ShowSortDialog();
        }

    }
}
