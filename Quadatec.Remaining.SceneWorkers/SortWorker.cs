/*
 * Moves the sort choice between an ISortDialog and the shared Data.Engine sorter. The constructor
 * initializes the dialog and selects its spinners from the current sorter. Submit builds a new
 * SortMethod from the selections, saves the metadata, runs SortAction and closes the dialog.
 */
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.Metadata;
using Quadatec.Remaining.Models;
using System;
using System.Collections.Generic;

namespace Quadatec.Remaining.SceneWorkers
{
    public class SortWorker
    {
        public Action SortAction { get; set; }
        private readonly ISortDialog _dialog;

        public SortWorker(ISortDialog dialog)
        {
            _dialog = dialog;
            _dialog.Initialize();
            FillSpinners();
        }

        private void FillSpinners()
        {
            _dialog.Columns = new List<string> { "Due date", "Date added" };
            _dialog.Directions = new List<string> { "Ascending", "Descending" };
            // Index 0 means due date and 1 means date added, following the order of the Columns
            // list; any column other than DUE_DATE selects 1.
            _dialog.Column = Data.Engine.Sorter.GetColumnValue() == SortMethod.DUE_DATE ? 0 : 1;
            _dialog.Direction = Data.Engine.Sorter.GetDirectionValue() == SortMethod.ASC ? 0 : 1;
        }

        public async void Submit()
        {
            try
            {
                Data.Engine.Sorter = SortMethod.Create(_dialog.Column == 0 ? SortMethod.DUE_DATE : SortMethod.DATE_ADDED,
                                                       _dialog.Direction == 0 ? SortMethod.ASC : SortMethod.DESC);
                await Data.Engine.SaveMetadata(_dialog.FilesDir);
                // Runs only after the save succeeds. When the save fails, the error is shown and
                // the dialog stays open, with Sorter already replaced in memory.
                SortAction?.Invoke();
                _dialog.Close();
            }
            catch (Exception e)
            {
                _dialog.ViewError(e.Message);
            }
        }
    }
}
