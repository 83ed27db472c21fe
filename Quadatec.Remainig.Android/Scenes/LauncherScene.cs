/*
 * The app's entry activity, marked MainLauncher: it plays a background animation, slides in a
 * panel of icon buttons, and starts the other scenes through a LauncherWorker. The worker is built
 * with this scene and the app's files directory, and the buttons call it for login and the
 * calculators. It reports back through the Show*, ViewError, ToastMessage and loading-dialog
 * methods. The activity also owns the static AboutDialog that the home screen borrows, and it
 * points the dialog back at itself on each resume.
 */
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.SceneWorkers;
using Quadatec.Remainig.Android.Dialogs;
using Xamarin.Essentials;

namespace Quadatec.Remainig.Android.Scenes
{
    [Activity(Label = "Remaining", MainLauncher = true)]
    public class LauncherScene : AppCompatActivity, ILauncherScene
    {
        #region Scene Properties

        /// <summary>
        /// Static, so one about dialog outlives each LauncherScene instance; other scenes change
        /// its Context, and OnResume here changes it back.
        /// </summary>
        public static AboutDialog DialogAbout { get; private set; }
        /// <summary>
        /// Reads the stored "update3_0passed" preference through Xamarin.Essentials, and gives
        /// false when the key was never set.
        /// </summary>
        public bool Update3_0Passed => Preferences.Get("update3_0passed", false);
        public string DataPath => FilesDir.AbsolutePath;

        #endregion

        #region Fields

        private LauncherWorker _worker;

        #endregion

        #region Design Fields

        private LinearLayout pnlIcns;
        LoadingDialog ldngDlg;

        #endregion

        #region Initialize

        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.scene_launcher);
            base.OnCreate(savedInstanceState);
            _worker = new LauncherWorker(this, FilesDir.AbsolutePath);
        }

        protected override void OnResume()
        {
            // The null check covers a resume that comes before Initialize has created the dialog.
            if (DialogAbout != null)
                DialogAbout.Context = this;
            base.OnResume();
        }

        public void Initialize()
        {
            var imgAnimMtns = FindViewById<ImageView>(Resource.Id.imgMtns);
            ((AnimationDrawable)imgAnimMtns.Background).Start();

            // Created only once per process, so later LauncherScene instances reuse the same
            // dialog.
            if (DialogAbout == null)
                DialogAbout = new AboutDialog(this);


            // Buttons events
            FindViewById<ImageButton>(Resource.Id.btnShowLogin)
                .Click += (s, e) => _worker.ManageLogin();
            FindViewById<ImageButton>(Resource.Id.btnAgeCalc)
                .Click += (s, e) => _worker.ShowAgeCalc();
            FindViewById<ImageButton>(Resource.Id.btnTimeCalcul)
                .Click += (s, e) => _worker.ShowDurationCalculator();
            FindViewById<ImageButton>(Resource.Id.btnDateCalcul)
                .Click += (s, e) => _worker.ShowDatesCalculator();
            FindViewById<ImageButton>(Resource.Id.btnAbot)
                .Click += (s, e) => DialogAbout.Show();
            FindViewById<ImageButton>(Resource.Id.btnClose)
                .Click += (s, e) => FinishAffinity();

            pnlIcns = FindViewById<LinearLayout>(Resource.Id.pnlIcns);

            // Animing buttons
            pnlIcns.Post(() =>
            {
                pnlIcns.Animate().TranslationYBy(pnlIcns.Height).SetDuration(0).Start();
                pnlIcns.Visibility = ViewStates.Visible;
                pnlIcns.Animate().TranslationYBy(pnlIcns.Height * -1).SetDuration(500).Start();
            });
        }
        #endregion

        #region Helpers

        public void ShowHomeScreen()
        {
            StartActivity(typeof(HomeScreenScene));
        }
        public void ShowCalculator()
        {
            StartActivity(typeof(DateDiffScene));
        }
        public void ShowLoginDialog()
        {
            var dlg = new LoginDialog(this);
            dlg.Show();
        }
        public void ViewError(string message)
        {
            new DarkAlertDialog.Builder(this)
                .SetMessage(message)
                .SetTitle("Error")
                .SetPositiveButton("Ok", () => { })
                .Create().Show();
        }
        public void ToastMessage(string message)
        {
            Toast.MakeText(this, message, ToastLength.Long).Show();
        }
        public void ShowAgeCalculator()
        {
            StartActivity(typeof(AgeCalculatorScene));
        }
        public void ShowDatesCalculator()
        {
            StartActivity(typeof(DatesCalculatorScene));
        }
        #endregion

        #region Loading Dialog

        public void ShowLoading()
        {
            if (ldngDlg == null)
            {
                ldngDlg = new LoadingDialog(this);
                ldngDlg.Show();
            }
        }
        public void HideLoading()
        {
            if (ldngDlg != null)
            {
                ldngDlg.Dismiss();
                ldngDlg = null;
            }
        }

        #endregion
    }
}
