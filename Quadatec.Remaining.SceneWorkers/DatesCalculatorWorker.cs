/*
 * Backs the dates calculator scene: it fills the pickers plus a "+"/"-" choice, then shifts the
 * chosen date forward or back by the entered years, months and days and shows the resulting
 * weekday and date.
 */
using Quadatec.Remaining.Dispatchers;
using System;
using System.Collections.Generic;

namespace Quadatec.Remaining.SceneWorkers
{
    public class DatesCalculatorWorker
    {
        private readonly IDatesCalculatorScene _scene;
        public DatesCalculatorWorker(IDatesCalculatorScene scene)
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
            _scene.Marks = new List<string> { "+", "-" };
        }

        public void CalculateDateDiff()
        {
            try
            {
                DateTime from = new DateTime(_scene.FromYear, _scene.FromMonth, _scene.FromDay);
                // Any mark other than "+" subtracts. Years, months and days are applied in that
                // order, and AddMonths clamps to the month's last day, so day 31 of month 1 plus
                // one month lands on the last day of month 2 before the days are added.
                if (_scene.CalcMark == "+")
                {
                    // The quoted part of the format is literal text, so the result reads "Date:",
                    // a line break, then weekday and dd/MM/yyyy.
                    _scene.Result = from.AddYears(_scene.CalcYear).AddMonths(_scene.CalcMonth).AddDays(_scene.CalcDay).ToString("'Date:\n'dddd dd/MM/yyyy");
                }
                else
                {
                    _scene.Result = from.AddYears(-_scene.CalcYear).AddMonths(-_scene.CalcMonth).AddDays(-_scene.CalcDay).ToString("'Date:\n'dddd dd/MM/yyyy");
                }
            }
            catch (Exception e)
            {
                _scene.ToastMessage(e.Message);
            }
        }

        public void LocateFromToNow()
        {
            _scene.FromDay = DateTime.Now.Day;
            _scene.FromMonth = DateTime.Now.Month;
            _scene.FromYear = DateTime.Now.Year;
        }
    }
}
