/*
 * Activity that lets the user pick a from-date and a to-date with six spinners and shows a result
 * text computed by DateDiffWorker. The worker receives this activity as IDateDiffScene. It fills
 * the day, month and year lists, reads and sets the selected values, writes Result and can show
 * toasts. Any selection change in the six spinners makes it recompute, and two buttons ask it to
 * move the from-date or the to-date to now.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.SceneWorkers;
using System.Collections.Generic;

namespace Quadatec.Remainig.Android.Scenes
{
    [Activity]
    public class DateDiffScene : AppCompatActivity, IDateDiffScene
    {
        #region Fields

        private DateDiffWorker _worker;
        private Spinner spnFrmDy;
        private Spinner spnFrmMnth;
        private Spinner spnFrmYr;
        private Spinner spnToDy;
        private Spinner spnToMnth;
        private Spinner spnToYr;
        private TextView lblRslt;
        private ImageButton btnFrmNw;
        private ImageButton btnToNw;

        #endregion Fields

        #region Properties

        public List<int> Days 
        { 
            set
            {
                // The from and to day spinners each get their own adapter over the same list, so
                // both always offer the same days.
                spnFrmDy.Adapter = new ArrayAdapter(this, Resource.Layout.support_simple_spinner_dropdown_item, value);
                spnToDy.Adapter = new ArrayAdapter(this, Resource.Layout.support_simple_spinner_dropdown_item, value);
            }
        }

        public List<int> Months 
        { 
            set
            {
                spnToMnth.Adapter = new ArrayAdapter(this, Resource.Layout.support_simple_spinner_dropdown_item, value);
                spnFrmMnth.Adapter = new ArrayAdapter(this, Resource.Layout.support_simple_spinner_dropdown_item, value);
            }
        }

        public List<int> Years 
        { 
            set
            {
                spnFrmYr.Adapter = new ArrayAdapter(this, Resource.Layout.support_simple_spinner_dropdown_item, value);
                spnToYr.Adapter = new ArrayAdapter(this, Resource.Layout.support_simple_spinner_dropdown_item, value);
            }
        }

        /// <summary>
        /// The getter casts the selected item back to an int. The setter selects the value's
        /// position in the bound adapter, so Days must have been set before it is used.
        /// </summary>
        public int FromDay 
        {
            get => (int)spnFrmDy.SelectedItem;
            set => spnFrmDy.SetSelection(((ArrayAdapter)spnFrmDy.Adapter).GetPosition(value));
        }

        public int FromMonth 
        {
            get => (int)spnFrmMnth.SelectedItem;
            set => spnFrmMnth.SetSelection(((ArrayAdapter)spnFrmMnth.Adapter).GetPosition(value));
        }

        public int FromYear 
        {
            get => (int)spnFrmYr.SelectedItem;
            set => spnFrmYr.SetSelection(((ArrayAdapter)spnFrmYr.Adapter).GetPosition(value));
        }

        public int ToDay 
        {
            get => (int)spnToDy.SelectedItem;
            set => spnToDy.SetSelection(((ArrayAdapter)spnToDy.Adapter).GetPosition(value));
        }

        public int ToMonth 
        {
            get => (int)spnToMnth.SelectedItem;
            set => spnToMnth.SetSelection(((ArrayAdapter)spnToMnth.Adapter).GetPosition(value));
        }

        public int ToYear 
        {
            get => (int)spnToYr.SelectedItem;
            set => spnToYr.SetSelection(((ArrayAdapter)spnToYr.Adapter).GetPosition(value));
        }

        /// <summary>
        /// Write-only; the worker sets the text shown in the result label through it.
        /// </summary>
        public string Result 
        {
            set => lblRslt.Text = value;
        }

        #endregion Properties

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // SetContentView comes first so that the views exist for the FindViewById calls in
            // Initialize. AttachTheEvent uses spinner fields that only Initialize assigns, so
            // Initialize must have run before AttachTheEvent is called here.
            SetContentView(Resource.Layout.date_diff_layout);
            base.OnCreate(savedInstanceState);
            _worker = new DateDiffWorker(this);
            AttachTheEvent();
        }

        /// <summary>
        /// Adds nothing beyond the base behaviour.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
        }

        public void Initialize()
        {
            spnFrmDy = FindViewById<Spinner>(Resource.Id.SpnFrmDy);
            spnFrmMnth = FindViewById<Spinner>(Resource.Id.SpnFrmMnth);
            spnFrmYr = FindViewById<Spinner>(Resource.Id.SpnFrmYr);
            spnToDy = FindViewById<Spinner>(Resource.Id.SpnToDy);
            spnToMnth = FindViewById<Spinner>(Resource.Id.SpnToMnth);
            spnToYr = FindViewById<Spinner>(Resource.Id.SpnToYr);
            lblRslt = FindViewById<TextView>(Resource.Id.LblRslt);
            btnFrmNw = FindViewById<ImageButton>(Resource.Id.BtnFrmNw);
            btnToNw = FindViewById<ImageButton>(Resource.Id.BtnToNw);

            // The activity only forwards these clicks; the worker decides which date becomes now
            // and how.
            btnFrmNw.Click += (s, e) => _worker.LocateFromToNow();

            btnToNw.Click += (s, e) => _worker.LocateToToNow();
        }

        public void AttachTheEvent()
        {
            // One shared handler serves all six spinners, so a change to any date part leads to a
            // full recalculation.
            spnFrmDy.ItemSelected += SelectionChanged;
            spnFrmMnth.ItemSelected += SelectionChanged;
            spnFrmYr.ItemSelected += SelectionChanged;
            spnToDy.ItemSelected += SelectionChanged;
            spnToMnth.ItemSelected += SelectionChanged;
            spnToYr.ItemSelected += SelectionChanged;
        }

        /// <summary>
        /// Ignores the sender and the position, so the worker gets no hint of which spinner changed
        /// and reads every selection through the properties.
        /// </summary>
        private void SelectionChanged(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            _worker.CalculateDateDiff();
        }

        public void ToastMessage(string message)
        {
            // Long toast shown on this activity, for messages from the worker.
            Toast.MakeText(this, message, ToastLength.Long).Show();
        }
    }
}
