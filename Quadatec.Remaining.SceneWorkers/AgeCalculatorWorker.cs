/*
 * Backs the age calculator scene: it fills the day, month and birth-year pickers, then turns the
 * chosen birth date into a text about the time between birth and now using
 * DatesManager.CalculateDiff.
 */
using Quadatec.Remaining.Dispatchers;
using System;

namespace Quadatec.Remaining.SceneWorkers
{
    public class AgeCalculatorWorker
    {
        private readonly IAgeCalculatorScene _scene;

        public AgeCalculatorWorker(IAgeCalculatorScene scene)
        {
            _scene = scene;
            _scene.Initialize();
            FillTheSpinners();
        }

        private void FillTheSpinners()
        {
            _scene.Days = DatesManager.Days;
            _scene.Months = DatesManager.Months;
            _scene.Years = DatesManager.BirthYears;
        }

        public async void CalculateDateDiff()
        {
            try
            {
                // An impossible combination such as day 31 in month 2 makes the DateTime
                // constructor throw, and the message appears as a toast.
                var birth = new DateTime(_scene.BirthYear, _scene.BirthMonth, _scene.BirthDay);
                _scene.Result = await DatesManager.CalculateDiff(birth, DateTime.Now, "You have lived for", false, "Awesome !\nYou will be born after");
            }
            catch (Exception e)
            {
                _scene.ToastMessage(e.Message);
            }
        }
    }
}
