/*
 * An Android screen for working out an age: three spinners hold a birth day, month and year, and
 * every change to any of them asks an AgeCalculatorWorker to recompute. The worker is built with
 * this scene and uses its members. It fills the spinners through the Days, Months and Years
 * setters, reads the chosen date through BirthDay, BirthMonth and BirthYear, and writes text back
 * through Result or ToastMessage. The spinner fields are assigned only in Initialize, so
 * Initialize must run before AttachTheEvent and before any of these members is used.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.SceneWorkers;

namespace Quadatec.Remainig.Android.Scenes
{
    [Activity]
    public class AgeCalculatorScene : AppCompatActivity, IAgeCalculatorScene
    {
        /// <summary>
        /// Each setter swaps in a fresh adapter over the given list, rendered with the spinneritem
        /// layout, so the old items and the selection go with it.
        /// </summary>
        public List<int> Days { set => spnFrmDy.Adapter = new ArrayAdapter(this, Resource.Layout.spinneritem, value); }
        public List<int> Months { set => spnFrmMnth.Adapter = new ArrayAdapter(this, Resource.Layout.spinneritem, value); }
        public List<int> Years { set => spnFrmYr.Adapter = new ArrayAdapter(this, Resource.Layout.spinneritem, value); }

        /// <summary>
        /// Converts the spinner's selected Java object straight to an int, so the spinner must hold
        /// int items and have a selection when the worker reads this.
        /// </summary>
        public int BirthDay => (int)spnFrmDy.SelectedItem;
        public int BirthMonth => (int)spnFrmMnth.SelectedItem;
        public int BirthYear => (int)spnFrmYr.SelectedItem;
        public string Result { set => lblRslt.Text = value; }

        #region Fields

        private AgeCalculatorWorker _worker;

        #endregion

        #region Design fields

        Spinner spnFrmDy;
        Spinner spnFrmMnth;
        Spinner spnFrmYr;
        TextView lblRslt;

        #endregion

        #region Initialize

        /// <summary>
        /// The layout is set before base.OnCreate, and the worker is created before the events are
        /// attached, so the handlers never meet a null worker.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.scene_age_calculator);
            base.OnCreate(savedInstanceState);
            _worker = new AgeCalculatorWorker(this);
            // Dereferences the spinner fields, which only Initialize assigns, so Initialize has to
            // have run by this point.
            AttachTheEvent();
        }
        protected override void OnResume()
        {
            base.OnResume();
        }
        public void Initialize()
        {
            spnFrmDy = FindViewById<Spinner>(Resource.Id.spnFrmDy);
            spnFrmMnth = FindViewById<Spinner>(Resource.Id.spnFrmMnth);
            spnFrmYr = FindViewById<Spinner>(Resource.Id.spnFrmYr);
            lblRslt = FindViewById<TextView>(Resource.Id.lblRslt);
        }
        public void AttachTheEvent()
        {
            spnFrmDy.ItemSelected += SelectionChanged;
            spnFrmMnth.ItemSelected += SelectionChanged;
            spnFrmYr.ItemSelected += SelectionChanged;
        }

        #endregion

        #region Events

        /// <summary>
        /// The sender and the arguments are ignored; a change on any of the three spinners triggers
        /// the same full recalculation.
        /// </summary>
        private void SelectionChanged(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Calculate diff
            _worker.CalculateDateDiff();
        }

        #endregion

        #region Helpers

        public void ToastMessage(string message)
        {
            Toast.MakeText(this, message, ToastLength.Long).Show();
        }

        #endregion
    }
}
