/*
 * A date-arithmetic screen: the user picks a start date in three spinners, types day, month and
 * year amounts, and picks a mark from a fourth spinner; the DatesCalculatorWorker recomputes on
 * every change and writes the answer to Result. The worker reads and writes the screen only
 * through this class's properties. It fills the lists through Days, Months, Years and Marks, moves
 * the start date through the From* setters, and reads the amounts through the Calc* getters.
 * Initialize must run before AttachTheEvent, because AttachTheEvent dereferences the views that
 * Initialize finds and ends by clicking the "now" button whose handler Initialize attaches.
 */
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.SceneWorkers;

namespace Quadatec.Remainig.Android.Scenes
{
    [Activity]
    public class DatesCalculatorScene : AppCompatActivity, IDatesCalculatorScene
    {
        #region Scene Properties

        // From date
        public List<int> Days { set => spnFrmDy.Adapter = new ArrayAdapter(this, Resource.Layout.spinneritem, value); }
        public List<int> Months { set => spnFrmMnth.Adapter = new ArrayAdapter(this, Resource.Layout.spinneritem, value); }
        public List<int> Years { set => spnFrmYr.Adapter = new ArrayAdapter(this, Resource.Layout.spinneritem, value); }

        // Calculate date
        public List<string> Marks { set => spnMark.Adapter = new ArrayAdapter(this, Resource.Layout.spinneritem, value); }
        /// <summary>
        /// Returns the selected mark's text; the worker gets it as a string, not a position.
        /// </summary>
        public string CalcMark => spnMark.SelectedItem.ToString();

        // From date
        public int FromDay { get => (int)spnFrmDy.SelectedItem; set => spnFrmDy.SetSelection(((ArrayAdapter)spnFrmDy.Adapter).GetPosition(value)); }
        public int FromMonth { get => (int)spnFrmMnth.SelectedItem; set => spnFrmMnth.SetSelection(((ArrayAdapter)spnFrmMnth.Adapter).GetPosition(value)); }
        public int FromYear { get => (int)spnFrmYr.SelectedItem; set => spnFrmYr.SetSelection(((ArrayAdapter)spnFrmYr.Adapter).GetPosition(value)); }

        // Calculate date
        public int CalcDay { get => int.Parse(string.IsNullOrEmpty(txtDys.Text) ? "0" : txtDys.Text); }
        public int CalcMonth { get => int.Parse(string.IsNullOrEmpty(txtMnths.Text) ? "0" : txtMnths.Text); }
        public int CalcYear { get => int.Parse(string.IsNullOrEmpty(txtYrs.Text) ? "0" : txtYrs.Text); }

        // Output
        public string Result { set => lblRslt.Text = value; }

        #endregion

        #region Fields

        private DatesCalculatorWorker _worker;

        #endregion

        #region Design fields

        // From date
        Spinner spnFrmDy;
        Spinner spnFrmMnth;
        Spinner spnFrmYr;

        // Calculate date
        Spinner spnMark;
        EditText txtDys;
        EditText txtMnths;
        EditText txtYrs;

        // Output
        TextView lblRslt;
        ImageButton btnFrmNw;

        #endregion

        #region Initialize

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.scene_dates_calc);
            base.OnCreate(savedInstanceState);
            // The worker must exist before AttachTheEvent, since every attached handler and the
            // final PerformClick call into _worker.
            _worker = new DatesCalculatorWorker(this);
            AttachTheEvent();
        }
        protected override void OnResume()
        {
            base.OnResume();
        }
        public void Initialize()
        {
            // From date
            spnFrmDy = FindViewById<Spinner>(Resource.Id.spnFrmDy);
            spnFrmMnth = FindViewById<Spinner>(Resource.Id.spnFrmMnth);
            spnFrmYr = FindViewById<Spinner>(Resource.Id.spnFrmYr);

            // Calculate date
            spnMark = FindViewById<Spinner>(Resource.Id.spnMark);
            txtDys = FindViewById<EditText>(Resource.Id.txtDys);
            txtMnths = FindViewById<EditText>(Resource.Id.txtMnths);
            txtYrs = FindViewById<EditText>(Resource.Id.txtYrs);

            // Output
            lblRslt = FindViewById<TextView>(Resource.Id.lblRslt);
            btnFrmNw = FindViewById<ImageButton>(Resource.Id.btnFrmNw);
            // Attached here rather than in AttachTheEvent, so the PerformClick at the end of
            // AttachTheEvent depends on Initialize having run first.
            btnFrmNw.Click += (s, e) => _worker.LocateFromToNow();
        }
        public void AttachTheEvent()
        {
            // From Date
            spnFrmDy.ItemSelected += (s, e) => _worker.CalculateDateDiff();
            spnFrmMnth.ItemSelected += (s, e) => _worker.CalculateDateDiff();
            spnFrmYr.ItemSelected += (s, e) => _worker.CalculateDateDiff();

            // Calculate Date
            txtDys.TextChanged += (s, e) => _worker.CalculateDateDiff();
            txtMnths.TextChanged += (s, e) => _worker.CalculateDateDiff();
            txtYrs.TextChanged += (s, e) => _worker.CalculateDateDiff();
            spnMark.ItemSelected += (s, e) => _worker.CalculateDateDiff();

            // Changing from date to now
            btnFrmNw.PerformClick();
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
