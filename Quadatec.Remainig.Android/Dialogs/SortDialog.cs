/*
 * Android side of the sort dialog, implementing ISortDialog for a SortWorker made in the
 * constructor. That worker calls Initialize, which inflates the sort layout, wires the submit
 * button back to the worker and builds a dialog anchored at the bottom. The worker then fills and
 * selects the spinners through the property setters, so they need the spinners Initialize created.
 * Show hands the caller's action to the worker, and Close and ViewError are how the worker answers
 * the user.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.SceneWorkers;
using System;
using System.Collections.Generic;

namespace Quadatec.Remainig.Android.Dialogs
{
    public class SortDialog : ISortDialog
    {
        #region Fields

        private AlertDialog _dialog;
        private readonly SortWorker _worker;
        private readonly Context _context;
        private Spinner spnClmn, spnDrctn;
        private Button btnSbmt;

        #endregion Fields

        #region Properties

        public List<string> Columns
        {
            // A new adapter replaces the old one, so any selection is lost; the worker sets Column
            // only after this.
            set => spnClmn.Adapter = new ArrayAdapter(_context, Resource.Layout.support_simple_spinner_dropdown_item, value);
        }

        public List<string> Directions
        {
            set => spnDrctn.Adapter = new ArrayAdapter(_context, Resource.Layout.support_simple_spinner_dropdown_item, value);
        }

        public int Column
        {
            get => spnClmn.SelectedItemPosition;
            set => spnClmn.SetSelection(value);
        }

        public int Direction
        {
            get => spnDrctn.SelectedItemPosition;
            set => spnDrctn.SetSelection(value);
        }

        public string FilesDir => _context.FilesDir.AbsolutePath;

        #endregion Properties

        public SortDialog(Context context)
        {
            _context = context;
            // Must come after _context is set, because the SortWorker constructor calls back into
            // Initialize and the spinner setters.
            _worker = new SortWorker(this);
        }

        public void Initialize()
        {
            View view = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.sort, null, false);
            spnClmn = view.FindViewById<Spinner>(Resource.Id.spnClmn);
            spnDrctn = view.FindViewById<Spinner>(Resource.Id.spnDrctn);

            btnSbmt = view.FindViewById<Button>(Resource.Id.btnSbmt);
            btnSbmt.Click += (s, e) => _worker.Submit();

            _dialog = new AlertDialog.Builder(_context)
            .SetView(view)
            .SetCancelable(true)
            .Create();

            // A transparent background inset 20 pixels at the bottom keeps the dialog off the
            // screen edge that the Bottom gravity pushes it to.
            _dialog.Window.SetBackgroundDrawable(new InsetDrawable(new ColorDrawable(Color.Transparent), 0, 0, 0, 20));
            _dialog.Window.SetGravity(GravityFlags.Bottom);
            _dialog.Window.Attributes.WindowAnimations = Resource.Style.PauseDialogAnimation;
        }

        public void Show(Action sortAction)
        {
            // Replaced on each Show, so Submit runs the latest caller's action.
            _worker.SortAction = sortAction;
            _dialog.Show();
        }

        public void Close()
        {
            _dialog.Dismiss();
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
    }
}
