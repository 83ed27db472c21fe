/*
 * Backs the duration calculator scene: it fills day, month and year pickers, builds two dates from
 * them and shows the text DatesManager.CalculateDiff produces, labelled "Duration".
 */
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.Metadata;
using Newtonsoft.Json.Linq;
using System;

namespace Quadatec.Remaining.SceneWorkers
{
    public class DateDiffWorker
    {
        private readonly IDateDiffScene _scene;

        public DateDiffWorker(IDateDiffScene scene)
        {
            _scene = scene;
            _scene.Initialize();
            FillTheSpinners();
        }

        private void FillTheSpinners()
        {
            _scene.Days = DatesManager.Days;
            _scene.Months = DatesManager.Months;
            _scene.Years = DatesManager.AbsoluteYears;
        }

        public async void CalculateDateDiff()
        {
            try
            {
                // An impossible day for the chosen month makes the DateTime constructor throw, and
                // the message is shown as a toast.
                DateTime from = new DateTime(_scene.FromYear, _scene.FromMonth, _scene.FromDay);
                DateTime to = new DateTime(_scene.ToYear, _scene.ToMonth, _scene.ToDay);
                _scene.Result = await DatesManager.CalculateDiff(from, to, "Duration");
            }
            catch (Exception e)
            {
                _scene.ToastMessage(e.Message);
            }
        }

        /// <summary>
        /// Copies today's day, month and year into the "from" pickers; LocateToToNow does the same
        /// for the "to" pickers.
        /// </summary>
        public void LocateFromToNow()
        {
            _scene.FromDay = DateTime.Now.Day;
            _scene.FromMonth = DateTime.Now.Month;
            _scene.FromYear = DateTime.Now.Year;
        }

        public void LocateToToNow()
        {
            _scene.ToDay = DateTime.Now.Day;
            _scene.ToMonth = DateTime.Now.Month;
            _scene.ToYear = DateTime.Now.Year;
        }
    }
}
