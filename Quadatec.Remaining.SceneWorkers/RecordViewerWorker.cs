/*
 * Backs the record viewer, which shows the record at RecordIndx in the shared list. PostInitialize
 * fills the labels and fetches the record's details. Previous and Next change the index and call
 * PostInitialize again. DeleteRecord removes the record on the server, reloads the list and moves
 * to a neighbouring record or closes the viewer.
 */
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.Metadata;
using Quadatec.Remaining.Models.ViewModels;
using Newtonsoft.Json.Linq;
using System;

namespace Quadatec.Remaining.SceneWorkers
{
    public class RecordViewerWorker
    {
        private readonly IRecordViewer _scene;

        public RecordViewerWorker(IRecordViewer scene)
        {
            _scene = scene;
            _scene.Initialize();
        }

        /// <summary>
        /// Previous is enabled when the index is above 0 and Next when it is below the last
        /// position. Title and due date are set before the try; the remaining-time text and the
        /// server details follow, with the added date appended after a dashed separator.
        /// </summary>
        public async void PostInitialize()
        {
            _scene.BtnPrevEnabled = _scene.RecordIndx > 0;
            _scene.BtnNextEnabled = _scene.RecordIndx < Data.Engine.Records.Count - 1;
            RecordBasic record = Data.Engine.Records[_scene.RecordIndx];
            _scene.LblDueDate = record.DueDate.ToString("ddd dd/MM/yyyy 'at' hh:mm tt");
            _scene.LblTitle = record.Title;
            try
            {
                _scene.ShowLoading();
                _scene.LblRemaining = await DatesManager.CalculateDiff(DateTime.Now, record.DueDate, "Remaining", true,"Passed");
                JObject result = JObject.Parse(await Data.Engine.DbGuy.GetRecordDetails(record.ID,Data.Engine.User.Token));
                if (!result.Value<bool>("success"))
                {
                    throw new Exception(result.Value<string>("error"));
                }

                JObject recordObj = result.Value<JObject>("record");
                _scene.LblDetails = recordObj.Value<string>("details") + "\n-------------------------\nDate added: " + recordObj.Value<DateTime>("date_added").ToString("ddd dd/MM/yyyy hh:mm tt");
                // Only records not marked Past are shown as active.
                _scene.Active = !record.Past;
                _scene.HideLoading();
            }
            catch (Exception e)
            {
                _scene.HideLoading();
                _scene.ViewError(e.Message);
            }
        }

        public async void DeleteRecord()
        {
            try
            {
                _scene.ShowLoading();
                JObject result = JObject.Parse(await Data.Engine.DbGuy.DeleteRecord(Data.Engine.Records[_scene.RecordIndx].ID,Data.Engine.User.Token));
                if (!result.Value<bool>("success"))
                {
                    throw new Exception(result.Value<string>("error"));
                }
                await LauncherWorker.LoadData();
                _scene.HideLoading();
                // After the reload, an index above 0 moves back one. At index 0 the comparison
                // uses 0 and then lowers the index to -1. If records remain, Next raises it back
                // to 0 and shows the record now in first place. If none remain, 0 < 0 fails and
                // the viewer closes.
                if (_scene.RecordIndx > 0)
                {
                    Previous();
                }
                else if(_scene.RecordIndx--<Data.Engine.Records.Count)
                {
                    Next();
                }
                else
                {
                    _scene.Close();
                }
            }
            catch (Exception e)
            {
                _scene.HideLoading();
                _scene.ViewError(e.Message);
            }
        }

        /// <summary>
        /// The edit dialog receives the view model at the current index.
        /// </summary>
        public void EditRecord()
        {
            _scene.ShowEditDialog(Data.Engine.Records[_scene.RecordIndx]);
        }

        public void Previous()
        {
            _scene.RecordIndx--;
            PostInitialize();
        }
        public void Next()
        {
            _scene.RecordIndx++;
            PostInitialize();
        }
    }
}
