/*
 * The main screen after login: it shows the display name and a list of records, and routes its
 * buttons to a HomeScreenWorker or to dialogs. The list is drawn by a RecordCard adapter; refresh,
 * add and sort all end with a data reload through LauncherWorker.LoadData, followed by
 * NotifyDataSetChanged on that adapter. The worker drives the screen back through the public
 * methods: opening dialogs, going to the record viewer, and returning to the launcher. The static
 * about dialog owned by LauncherScene is borrowed here by pointing its Context at this activity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.SceneWorkers;
using Quadatec.Remainig.Android.Cards;
using Quadatec.Remainig.Android.Dialogs;

namespace Quadatec.Remainig.Android.Scenes
{
    [Activity]
    public class HomeScreenScene : AppCompatActivity, IHomeScreen
    {
        public string LblDisplayName { set => lblDsplyNm.Text = value; }

        #region Fields
        private HomeScreenWorker _worker;
        #endregion

        #region Design Fields
        // Labels
        TextView lblDsplyNm;

        // List views
        ListView lstRcrds;

        // Buttons
        ImageButton btnAdRcrd;
        ImageButton btnChngPswrd;
        ImageButton btnAbout;
        ImageButton btnLgOut;
        ImageButton btnRfrsh;
        ImageButton btnSrt;
        /// <summary>
        /// Holds the one loading dialog that is showing, and is null when none is; ShowLoading and
        /// HideLoading keep this rule.
        /// </summary>
        LoadingDialog ldngDialog;
        #endregion

        #region Initialize
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.scene_home_screen);
            base.OnCreate(savedInstanceState);
            _worker = new HomeScreenWorker(this);
        }
        public void Initialize()
        {
            // Labels
            lblDsplyNm = FindViewById<TextView>(Resource.Id.lblDsplyNm);

            // List views
            lstRcrds = FindViewById<ListView>(Resource.Id.listRemainis);

            // Buttons
            btnAbout = FindViewById<ImageButton>(Resource.Id.btnAbot);
            btnAdRcrd = FindViewById<ImageButton>(Resource.Id.btnAdRcrd);
            btnChngPswrd = FindViewById<ImageButton>(Resource.Id.btnChngPswrd);
            btnLgOut = FindViewById<ImageButton>(Resource.Id.btnLgOut);
            btnRfrsh = FindViewById<ImageButton>(Resource.Id.btnRfrsh);
            btnSrt = FindViewById<ImageButton>(Resource.Id.btnSrt);

            // Buttons events (design)
            btnLgOut.Click += Logout;
            btnChngPswrd.Click += (s, e) => _worker.ChangePassword();
            btnAdRcrd.Click += (s, e) => _worker.ShowAddRecord();
            // Uses the static dialog from LauncherScene, which stays null until a LauncherScene
            // has run Initialize.
            btnAbout.Click += (s, e) => LauncherScene.DialogAbout.Show();
            btnSrt.Click += (s, e) => _worker.ShowSortDialog();

            // Buttons events (functional)
            btnRfrsh.Click += async (s, e) =>
            {
                try
                {
                    ShowLoading();
                    await LauncherWorker.LoadData();
                    ((RecordCard)lstRcrds.Adapter).NotifyDataSetChanged();
                    HideLoading();
                }
                catch (Exception ex)
                {
                    HideLoading();
                    ViewError(ex.Message);
                }
            };
            // Fires the refresh handler right away, so the first data load starts as the screen
            // opens.
            btnRfrsh.PerformClick();

            // Dialogs
            LauncherScene.DialogAbout.Context = this;

            // List view events
            lstRcrds.ItemClick += (s, e) => _worker.ViewRecord(e.Position);

            // Setting list view adapter
            lstRcrds.Adapter = new RecordCard(this);
        }
        protected override void OnResume()
        {
            // Redraws the list each time the screen comes back to the front, for example after the
            // record viewer has edited or deleted a record.
            base.OnResume();
            ((RecordCard)lstRcrds.Adapter).NotifyDataSetChanged();
        }
        #endregion

        #region Loading Dialog
        public void ShowLoading()
        {
            // Creates and shows a dialog only when none is showing, so repeated calls keep a
            // single dialog.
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
                // Clearing the field lets the next ShowLoading create a new dialog.
                ldngDialog = null;
            }
        }
        #endregion

        #region Events
        private void Logout(object sender, EventArgs e)
        {
            new DarkAlertDialog.Builder(this)
                .SetTitle("Logout")
                .SetMessage("Sign out now ?")
                .SetNegativeButton("No", () => { })
                .SetPositiveButton("Yes", () => _worker.Logout(FilesDir.AbsolutePath))
                .Create().Show();
        }
        #endregion

        #region Helpers
        public void ToastMessage(string message)
        {
            Toast.MakeText(this, message, ToastLength.Long).Show();
        }
        public void ViewError(string message)
        {
            new DarkAlertDialog.Builder(this)
                .SetMessage(message)
                .SetTitle("Error")
                .SetPositiveButton("Ok", () => { })
                .Create().Show();
        }
        public void FinishAndMoveToLauncher()
        {
            // Starts the launcher first and then finishes this activity, so this screen is not
            // left on the back stack behind it.
            StartActivity(typeof(LauncherScene));
            Finish();
        }
        #endregion

        #region Dialogs
        // Controlling dialogs with scene
        public void ShowChangePassword()
        {
            var dlg = new ChangePassDialog(this);
            dlg.Show();
        }
        public void ShowAddRecord()
        {
            var dlg = new AddRecordDialog(this);
            // The callback clicks refresh, so closing the add dialog this way reloads the data and
            // redraws the list.
            dlg.Show(() => btnRfrsh.PerformClick());
        }
        #endregion

        #region Navigators
        // Navigating from HomeScreen
        public void ViewRecord(int indx)
        {
            var rcrdViwer = new Intent(this, typeof(RecordViewerScene));
            // The position goes under the "indx" extra, which RecordViewerScene reads with a
            // default of -1.
            rcrdViwer.PutExtra("indx", indx);
            StartActivity(rcrdViwer);
        }

        public void ShowSortDialog()
        {
            var dlg = new SortDialog(this);
            dlg.Show(() => btnRfrsh.PerformClick());
        }
        #endregion
    }
}
