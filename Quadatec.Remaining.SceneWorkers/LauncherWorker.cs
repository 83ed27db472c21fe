/*
 * Backs the launcher scene. It starts loading stored metadata on construction, then decides
 * between validating the saved token and showing the login dialog. It also opens the calculators.
 * Its static LoadData refills the shared record list from the server and is called by other
 * workers after changes.
 */
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.Metadata;
using Quadatec.Remaining.Models.ViewModels;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;

namespace Quadatec.Remaining.SceneWorkers
{
    public class LauncherWorker
    {
        private readonly ILauncherScene _scene;
        private readonly Data _engine;

        public LauncherWorker(ILauncherScene scene , string filePath)
        {
            _engine = Data.Engine;
            _scene = scene;
            _scene.Initialize();
            LoadMetadata(filePath);
        }

        /// <summary>
        /// Errors are shown on the scene instead of being thrown.
        /// </summary>
        public async void LoadMetadata(string filePath)
        {
            try
            {
                await _engine.LoadMetadata(filePath);
            }
            catch (Exception e)
            {
                _scene.ViewError(e.Message);
            }
        }

        public async void ManageLogin()
        {
            try
            {
                // The stored token is checked only when Update3_0Passed is set and a token is
                // available; otherwise the login dialog opens. A rejected token makes
                // FormatMetadata run on the data path before the error is shown.
                if (_scene.Update3_0Passed && _engine.UserTokenAvailable)
                {
                    _scene.ShowLoading();
                    JObject tokenValidation = JObject.Parse(await _engine.DbGuy.CheckUserToken(_engine.User.Token));
                    if (!tokenValidation.Value<bool>("success"))
                    {
                        await _engine.FormatMetadata(_scene.DataPath);
                        throw new Exception(tokenValidation.Value<string>("error"));
                    }
                    _engine.User.DisplayName = tokenValidation.Value<JObject>("data").Value<string>("display_name");
                    await LoadData();
                    _scene.HideLoading();
                    _scene.ShowHomeScreen();
                }
                else
                {
                    _scene.ShowLoginDialog();
                }
            }
            catch (Exception e)
            {
                _scene.HideLoading();
                _scene.ViewError(e.Message);
            }
        }

        /// <summary>
        /// The list is cleared only after a successful response, so a failed load keeps the old
        /// records. Errors reach the caller through the awaited task. A "passed" value of 1 sets
        /// Past; any other value leaves it false. Records are ordered by the current Sorter column
        /// and direction.
        /// </summary>
        public static async Task LoadData()
        {
            await Task.Run(async () =>
            {
                var resp = JObject.Parse(await Data.Engine.DbGuy.LoadData(Data.Engine.User.Token, Data.Engine.Sorter.Column, Data.Engine.Sorter.Direction));
                if (!resp.Value<bool>("success"))
                {
                    throw new Exception(resp.Value<string>("error"));
                }
                Data.Engine.Records.Clear();
                foreach (JObject record in resp.Value<JArray>("data"))
                {
                    Data.Engine.Records.Add(new RecordBasic
                    {
                        DueDate = record.Value<DateTime>("due_date"),
                        ID = record.Value<int>("id"),
                        Past = record.Value<int>("passed") == 1,
                        Title = record.Value<string>("title"),
                    });
                }
            });
        }

        public void ShowDurationCalculator()
        {
            _scene.ShowCalculator();
        }

        public void ShowDatesCalculator()
        {
            _scene.ShowDatesCalculator();
        }

        public void ShowAgeCalc()
        {
            _scene.ShowAgeCalculator();
        }
    }
}
