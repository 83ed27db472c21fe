/*
 * Builds and runs a bottom-anchored form for a record's title, details and a date and time picked
 * from five spinners. It runs in add mode, or in edit mode when a RecordBasic is passed in.
 * AddRecordWorker receives this instance and drives it through the IAddRecordDialog members: it
 * fills the spinner lists, reads the title, details and selected values, and calls back for
 * toasts, error alerts, a loading overlay and closing. Initialize must run before Show or any
 * property, since it inflates the layout and assigns every view field. Show hands the worker its
 * edit callback before the dialog appears.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.Models.ViewModels;
using Quadatec.Remaining.SceneWorkers;
using System;
using System.Collections.Generic;

namespace Quadatec.Remainig.Android.Dialogs
{
    public class AddRecordDialog : IAddRecordDialog
    {
        #region Fields

        /// <summary>
        /// Created in Initialize; Show and Close both use it, so Initialize has to run first.
        /// </summary>
        private AlertDialog _dialog;
        private readonly AddRecordWorker _worker;
        private readonly Context _context;
        private EditText txtTitle;
        private EditText txtDtls;
        private Button btnSbmt;
        private Spinner spnDay, spnMnth, spnYear, spnHour, spnMnts;
        /// <summary>
        /// Null in add mode. When set, Initialize titles the dialog "Edit record" and queues
        /// AdjustForEdit with it.
        /// </summary>
        private readonly RecordBasic _record;
        /// <summary>
        /// Non-null only while a loading overlay is open; ShowLoading and HideLoading rely on this
        /// to keep at most one open.
        /// </summary>
        private LoadingDialog ldngDialog;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Trimmed on read, so a title of only spaces comes back as an empty string.
        /// </summary>
        public string TxtTitle { get => txtTitle.Text.Trim(); set => txtTitle.Text = value; }
        public string TxtDetails { get => txtDtls.Text.Trim(); set => txtDtls.Text = value; }
        public List<int> SpnDays
        {
            set
            {
                spnDay.Adapter = new ArrayAdapter(_context, Resource.Layout.support_simple_spinner_dropdown_item, value);
                // Besides binding the list, preselects tomorrow's day by its position in the list.
                // On 31 January, for example, tomorrow is 1 February, so day 1 is chosen here and
                // month 2 by SpnMonths.
                spnDay.SetSelection(value.IndexOf(DateTime.Now.AddDays(1).Day));
            }
        }

        public List<int> SpnMonths
        {
            set
            {
                spnMnth.Adapter = new ArrayAdapter(_context, Resource.Layout.support_simple_spinner_dropdown_item, value);
                spnMnth.SetSelection(value.IndexOf(DateTime.Now.AddDays(1).Month));
            }
        }

        public List<int> SpnYears
        {
            set
            {
                spnYear.Adapter = new ArrayAdapter(_context, Resource.Layout.support_simple_spinner_dropdown_item, value);
                spnYear.SetSelection(value.IndexOf(DateTime.Now.AddDays(1).Year));
            }
        }

        public List<int> SpnHours 
        { 
            // Hours and minutes get no preselection, unlike the date lists, so these spinners
            // start on their first entry.
            set => spnHour.Adapter = new ArrayAdapter(_context, Resource.Layout.support_simple_spinner_dropdown_item, value);
        }

        public List<int> SpnMinutes
        { 
            set => spnMnts.Adapter = new ArrayAdapter(_context, Resource.Layout.support_simple_spinner_dropdown_item, value);
        }

        public int Day 
        { 
            // The getter reads the selected item back as an int. The setter looks up the value's
            // position in the bound adapter, so SpnDays must have been set first.
            get => (int)spnDay.SelectedItem;
            set => spnDay.SetSelection(((ArrayAdapter)spnDay.Adapter).GetPosition(value));
        }

        public int Month
        {
            get => (int)spnMnth.SelectedItem;
            set => spnMnth.SetSelection(((ArrayAdapter)spnMnth.Adapter).GetPosition(value));
        }

        public int Year 
        { 
            get => (int)spnYear.SelectedItem;
            set => spnYear.SetSelection(((ArrayAdapter)spnYear.Adapter).GetPosition(value));
        }

        public int Hour 
        { 
            get => (int)spnHour.SelectedItem;
            set => spnHour.SetSelection(((ArrayAdapter)spnHour.Adapter).GetPosition(value));
        }

        public int Minute 
        { 
            get => (int)spnMnts.SelectedItem;
            set => spnMnts.SetSelection(((ArrayAdapter)spnMnts.Adapter).GetPosition(value));
        }

        #endregion Properties

        public AddRecordDialog(Context context)
        {
            _context = context;
            _worker = new AddRecordWorker(this);
        }

        /// <summary>
        /// Edit-mode constructor; Initialize uses the stored record for the header text and hands
        /// it to AdjustForEdit.
        /// </summary>
        public AddRecordDialog(Context context, RecordBasic record)
        {
            _record = record;
            _context = context;
            _worker = new AddRecordWorker(this);
        }

        public void Initialize()
        {
            View view = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.add_record, null, false);
            txtTitle = view.FindViewById<EditText>(Resource.Id.TxtTitle);
            txtDtls = view.FindViewById<EditText>(Resource.Id.TxtDetails);
            spnDay = view.FindViewById<Spinner>(Resource.Id.SpnDay);
            spnMnth = view.FindViewById<Spinner>(Resource.Id.SpnMon);
            spnYear = view.FindViewById<Spinner>(Resource.Id.SpnYear);
            spnHour = view.FindViewById<Spinner>(Resource.Id.SpnHour);
            spnMnts = view.FindViewById<Spinner>(Resource.Id.SpnMins);

            btnSbmt = view.FindViewById<Button>(Resource.Id.BtnSbmt);
            btnSbmt.Click += (s, e) => _worker.Submit();

            view.FindViewById<TextView>(Resource.Id.TxtHdr).Text = (_record == null ? "Add" : "Edit") + " record";

            _dialog = new AlertDialog.Builder(_context)
            .SetView(view)
            .SetCancelable(true)
            .Create();

            // A transparent background with a 20-pixel bottom inset, together with bottom gravity,
            // draws only the inflated layout, lifted off the bottom edge of the screen.
            _dialog.Window.SetBackgroundDrawable(new InsetDrawable(new ColorDrawable(Color.Transparent), 0, 0, 0, 20));
            _dialog.Window.SetGravity(GravityFlags.Bottom);
            _dialog.Window.Attributes.WindowAnimations = Resource.Style.PauseDialogAnimation;

            // Post queues the call on the view's message queue, so AdjustForEdit runs after
            // Initialize has returned rather than inside it.
            if (_record != null)
                txtDtls.Post(() => _worker.AdjustForEdit(_record));
        }

        public void Show(Action editAction)
        {
            // Stored on the worker before the dialog appears, so it is in place before the submit
            // button can be pressed.
            _worker.EditAction = editAction;
            _dialog.Show();
        }

        public void ToastMessage(string message)
        {
            Toast.MakeText(_context, message, ToastLength.Long).Show();
        }

        public void ViewError(string message)
        {
            new DarkAlertDialog.Builder(_context)
                .SetMessage(message)
                .SetTitle("Error")
                .SetPositiveButton("Ok", () => { })
                .Create()
                .Show();
        }

        public void Close()
        {
            _dialog.Dismiss();
        }

        public void ShowLoading()
        {
            // Repeated calls while an overlay is open do nothing, so only one overlay exists at a
            // time.
            if (ldngDialog == null)
            {
                ldngDialog = new LoadingDialog(_context);
                ldngDialog.Show();
            }
        }

        public void HideLoading()
        {
            if (ldngDialog != null)
            {
                ldngDialog.Dismiss();
                // Cleared so that the next ShowLoading builds a fresh overlay.
                ldngDialog = null;
            }
        }
    }
}
