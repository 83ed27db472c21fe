/*
 * A detail screen for one record, chosen by the index that the home screen passes in the "indx"
 * intent extra. A RecordViewerWorker fills the labels and the state of the previous/next buttons
 * through the write-only properties, and moves between records through Next and Previous. Edit and
 * delete go through the worker: delete only after a confirmation dialog, edit through an
 * AddRecordDialog that calls back into the worker. PostInitialize runs on every resume and after
 * each edit, so the view is rebuilt from the worker whenever the screen returns or the record
 * changes.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.Models.ViewModels;
using Quadatec.Remaining.SceneWorkers;
using Quadatec.Remainig.Android.Dialogs;

namespace Quadatec.Remainig.Android.Scenes
{
    [Activity]
    public class RecordViewerScene : AppCompatActivity, IRecordViewer
    {
        // Api
        public string LblTitle { set => lblTitl.Text = value; }
        public string LblDetails { set => lblDtls.Text = value; }
        public string LblDueDate { set => lblDuDt.Text = value; }
        public string LblRemaining { set => lblRmnng.Text = value; }
        /// <summary>
        /// Read by the worker to know which record to show; it is -1 when the intent carried no
        /// "indx" extra.
        /// </summary>
        public int RecordIndx { get; set; }

        public bool BtnPrevEnabled { set => btnPrv.Enabled = value; }
        public bool BtnNextEnabled { set => btnNxt.Enabled = value; }
        /// <summary>
        /// Sets only the Enabled state of the view that marks the record active or inactive.
        /// </summary>
        public bool Active { set => vuActvInactv.Enabled = value; }

        #region Design Components

        // Texts
        TextView lblTitl;
        TextView lblDuDt;
        TextView lblRmnng;
        TextView lblDtls;

        Button btnEdt;
        Button btnDlt;
        ImageButton btnPrv;
        ImageButton btnNxt;
        LoadingDialog ldngDialog;

        View vuActvInactv;

        #endregion

        #region Fields

        private RecordViewerWorker _worker;

        #endregion

        #region Initialize

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.scene_record_viewer);
            // Read before the worker is created, so the worker sees the requested index from the
            // start.
            RecordIndx = Intent.GetIntExtra("indx", -1);
            base.OnCreate(savedInstanceState);

            _worker = new RecordViewerWorker(this);
        }
        public void Initialize()
        {
            // Texts
            lblTitl = FindViewById<TextView>(Resource.Id.lblTitl);
            lblDuDt = FindViewById<TextView>(Resource.Id.lblDudt);
            lblDtls = FindViewById<TextView>(Resource.Id.lblDtls);
            lblRmnng = FindViewById<TextView>(Resource.Id.lblRmnng);

            // Buttons
            btnDlt = FindViewById<Button>(Resource.Id.btnDlt);
            btnEdt = FindViewById<Button>(Resource.Id.btnEdt);
            btnPrv = FindViewById<ImageButton>(Resource.Id.btnPrv);
            btnNxt = FindViewById<ImageButton>(Resource.Id.btnNxt);

            // Views
            vuActvInactv = FindViewById<View>(Resource.Id.vuActvInactv);

            // Buttons Events
            btnNxt.Click += (s, e) => _worker.Next();
            btnPrv.Click += (s, e) => _worker.Previous();
            btnDlt.Click += (s, e) => DeleteRecord();
            btnEdt.Click += (s, e) => _worker.EditRecord();
        }
        protected override void OnResume()
        {
            base.OnResume();
            // Runs on the first resume after OnCreate and again on every later return, so edits
            // made elsewhere show up.
            _worker.PostInitialize();
        }
        #endregion

        #region Loading Dialog
        public void ShowLoading()
        {
            if (ldngDialog == null)
            {
                ldngDialog = new LoadingDialog(this);
                ldngDialog.Show();
            }
        }
        public void HideLoading()
        {
            if (ldngDialog != null)
            {
                ldngDialog.Dismiss();
                ldngDialog = null;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Nothing is deleted until the user confirms. The dialog title takes the record name from
        /// the title label as it reads at that moment.
        /// </summary>
        private void DeleteRecord()
        {
            new DarkAlertDialog.Builder(this)
                .SetTitle($"Delete {lblTitl.Text}")
                .SetMessage("Changes unreversable !")
                .SetNegativeButton("Cancel", () => { })
                .SetPositiveButton("Yes, Delete", () => _worker.DeleteRecord())
                .Create().Show();
        }
        #endregion

        #region Helpers
        public void ViewError(string message)
        {
            new DarkAlertDialog.Builder(this)
                .SetMessage(message)
                .SetTitle("Error")
                .SetPositiveButton("Ok", () => { })
                .Create().Show();
        }
        public void Close()
        {
            // Finishes the activity, which returns to the screen below it, normally the home
            // screen, whose OnResume redraws its list.
            Finish();
        }
        #endregion

        #region Dialogs
        public void ShowEditDialog(RecordBasic record)
        {
            new AddRecordDialog(this, record)
                .Show(_worker.PostInitialize);
        }
        #endregion
    }
}
