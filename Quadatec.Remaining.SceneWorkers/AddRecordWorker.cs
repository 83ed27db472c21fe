/*
 * Backs the add/edit record dialog. The date and time pickers are filled from DatesManager. Submit
 * then creates a new record, or updates the one loaded by AdjustForEdit, through the database
 * connector. Server replies are JSON with a "success" flag. On success the shared record list is
 * reloaded through LauncherWorker.LoadData and the optional EditAction callback runs. The
 * _spinnersFilled task links the two async flows so edit values are written into the pickers only
 * after their item lists exist.
 */
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.Models.DatabaseModels;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Quadatec.Remaining.Metadata;
using Quadatec.Remaining.DatabaseGuy;
using System.Collections.Generic;

namespace Quadatec.Remaining.SceneWorkers
{
    public class AddRecordWorker
    {
        public Action EditAction { get; set; }
        private readonly IAddRecordDialog _dialog;
        private readonly Connector _dbGuy;
        private Record _record;
        /// <summary>
        /// Completed once by FillSpinners; AdjustForEdit awaits it before setting Day, Month, Year,
        /// Hour and Minute so those values are not written into empty pickers.
        /// </summary>
        private readonly TaskCompletionSource<bool> _spinnersFilled = new TaskCompletionSource<bool>();

        public AddRecordWorker(IAddRecordDialog dialog)
        {
            _dialog = dialog;
            _dbGuy = Data.Engine.DbGuy;
            _dialog.Initialize();
            FillSpinners();
        }

        /// <summary>
        /// The lists are read on a worker thread and assigned to the dialog only after the await,
        /// then the completion source is signalled.
        /// </summary>
        private async void FillSpinners()
        {
            List<int> days = null, months = null, years = null, hours = null, minutes = null;
            await Task.Run(() =>
            {
                days = DatesManager.Days;
                months = DatesManager.Months;
                years = DatesManager.HundredYearsFromNow;
                hours = DatesManager.Hours;
                minutes = DatesManager.Minutes;
            });
            _dialog.SpnDays = days;
            _dialog.SpnMonths = months;
            _dialog.SpnYears = years;
            _dialog.SpnHours = hours;
            _dialog.SpnMinutes = minutes;
            _spinnersFilled.SetResult(true);
        }

        /// <summary>
        /// An empty title stops with a toast before any server call. The due date is sent as year,
        /// month and day joined by hyphens with no zero padding, so year 30, month 3, day 7 gives
        /// "30-3-7"; hour and minute are sent separately as strings.
        /// </summary>
        public async void Submit()
        {
            try
            {
                if (string.IsNullOrEmpty(_dialog.TxtTitle))
                {
                    _dialog.ToastMessage("Please enter title for this record");
                    return;
                }
                _dialog.ShowLoading();
                string r;
                // _record is set only by a successful AdjustForEdit, so it decides between add and
                // update.
                if (_record is null)
                {
                    r = await _dbGuy.AddRecord(_dialog.TxtTitle, _dialog.TxtDetails, _dialog.Year + "-" + _dialog.Month + "-" + _dialog.Day, _dialog.Hour.ToString(), _dialog.Minute.ToString(), Data.Engine.User.Token);
                }
                else
                {
                    r = await _dbGuy.UpdateRecord(_record.ID, _dialog.TxtTitle, _dialog.TxtDetails, _dialog.Year + "-" + _dialog.Month + "-" + _dialog.Day, _dialog.Hour.ToString(), _dialog.Minute.ToString(), Data.Engine.User.Token);
                }
                JObject resp = JObject.Parse(r);
                if (!resp.Value<bool>("success"))
                {
                    _dialog.HideLoading();
                    string error;
                    // The error is first passed to the connector as an object; if that throws, for
                    // example because "error" is a plain string, the raw string is used. Either
                    // way it is rethrown to the outer catch, which shows it.
                    try
                    {
                        error = await Data.Engine.DbGuy.OrganizeResponseError(resp.Value<JObject>("error"));
                    }
                    catch (Exception)
                    {
                        error = resp.Value<string>("error");
                    }
                    throw new Exception(error);
                }
                _dialog.ToastMessage("Record submitted");
                // The shared list is reloaded before EditAction runs, so the callback sees the
                // updated records.
                await LauncherWorker.LoadData();
                EditAction?.Invoke();
                _dialog.Close();
                _dialog.HideLoading();
            }
            catch (Exception e)
            {
                _dialog.HideLoading();
                _dialog.ViewError(e.Message);
            }
        }

        /// <summary>
        /// Title and due date come from the passed view model, while details are fetched from the
        /// server because RecordBasic has no details field. The loading indicator stays up until
        /// the pickers are filled.
        /// </summary>
        public async void AdjustForEdit(Models.ViewModels.RecordBasic record)
        {
            try
            {
                _dialog.ShowLoading();
                JObject recordObj = JObject.Parse(await _dbGuy.GetRecordDetails(record.ID, Data.Engine.User.Token));
                if (!recordObj.Value<bool>("success"))
                {
                    throw new Exception(recordObj.Value<string>("error"));
                }
                _record = new Record
                {
                    ID = record.ID,
                    Title = record.Title,
                    DueDate = record.DueDate,
                    Details = recordObj.Value<JObject>("record").Value<string>("details"),
                };
                _dialog.TxtTitle = _record.Title;
                _dialog.TxtDetails = _record.Details;
                await _spinnersFilled.Task;
                _dialog.Day = _record.DueDate.Day;
                _dialog.Month = _record.DueDate.Month;
                _dialog.Year = _record.DueDate.Year;
                _dialog.Hour = _record.DueDate.Hour;
                _dialog.Minute = _record.DueDate.Minute;
                _dialog.HideLoading();
            }
            catch (Exception e)
            {
                _dialog.HideLoading();
                _dialog.ViewError(e.Message);
            }
        }
    }
}
