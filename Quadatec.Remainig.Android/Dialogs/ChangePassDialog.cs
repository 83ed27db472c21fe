/*
 * Presents a bottom-anchored form with old, new and confirmation password fields. It forwards its
 * submit and cancel buttons to ChangePassWorker, which reads the fields and calls back through
 * IChangePassDialog for errors, toasts, the loading overlay, closing or restarting at
 * LauncherScene. The constructor chosen sets the mode: the id and security-answer constructor
 * makes the dialog non-cancelable and opens a LoginDialog when it closes. Initialize must run
 * before Show, Close or any field property, since it creates the dialog and assigns the view
 * fields.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.SceneWorkers;

namespace Quadatec.Remainig.Android.Dialogs
{
    public class ChangePassDialog : IChangePassDialog
    {
        #region Fields

        private AlertDialog _dialog;
        private readonly ChangePassWorker _worker;
        private readonly Context _context;
        private EditText txtOldPs, txtNuPs, txtCnfPs;
        private Button btnSbmt, btnCnsl;
        private LoadingDialog ldngDialog;

        /// <summary>
        /// Fixed by the constructor and true only for the id and answer constructor. Initialize and
        /// Close read it.
        /// </summary>
        private readonly bool showLoginAfter;

        #endregion Fields

        #region Properties

        public string TxtOldPass 
        { 
            // Returned untrimmed, as with the other password properties, so leading and trailing
            // spaces count as characters.
            get => txtOldPs.Text;
            set => txtOldPs.Text = value;
        }

        public string TxtNewPass { get => txtNuPs.Text; }

        /// <summary>
        /// Absolute path of the app's private files directory, taken from the context and exposed
        /// to the worker.
        /// </summary>
        public string FilesDir => _context.FilesDir.AbsolutePath;

        public string TxtConfirmPass => txtCnfPs.Text;

        public bool EnableOldPass { set => txtOldPs.Enabled = value; }

        #endregion Properties

        public ChangePassDialog(Context context)
        {
            _context = context;
            _worker = new ChangePassWorker(this);
            showLoginAfter = false;
        }

        public ChangePassDialog(Context context, long id, string secAns)
        {
            _context = context;
            showLoginAfter = true;
            _worker = new ChangePassWorker(this, id, secAns);
        }

        public void Close()
        {
            _dialog.Dismiss();

            if (showLoginAfter)
            {
                // When showLoginAfter is true, the context must be a LauncherScene, since the cast
                // throws otherwise.
                new LoginDialog((Scenes.LauncherScene)_context).Show();
            }
        }

        public void Show()
        {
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

        public void Initialize()
        {
            View view = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.change_password, null, false);
            txtOldPs = view.FindViewById<EditText>(Resource.Id.TxtOldPs);
            txtNuPs = view.FindViewById<EditText>(Resource.Id.TxtNuPs);
            txtCnfPs = view.FindViewById<EditText>(Resource.Id.TxtCnfPs);

            btnSbmt = view.FindViewById<Button>(Resource.Id.BtnSbmt);
            btnSbmt.Click += (s, e) => _worker.Submit();

            btnCnsl = view.FindViewById<Button>(Resource.Id.BtnCnsl);
            btnCnsl.Click += (s, e) => _worker.Cancel();

            // Back presses and outside taps close the dialog only in the plain mode. In the id and
            // answer mode it stays open until Close is called.
            _dialog = new AlertDialog.Builder(_context)
            .SetView(view)
            .SetCancelable(!showLoginAfter)
            .Create();

            _dialog.Window.SetBackgroundDrawable(new InsetDrawable(new ColorDrawable(Color.Transparent), 0, 0, 0, 20));
            _dialog.Window.SetGravity(GravityFlags.Bottom);
            _dialog.Window.Attributes.WindowAnimations = Resource.Style.PauseDialogAnimation;
        }

        public void ShowError(string message)
        {
            new DarkAlertDialog.Builder(_context)
                .SetTitle("Error")
                .SetMessage(message)
                .SetPositiveButton("Ok", () => { })
                .Create()
                .Show();
        }

        /// <summary>
        /// Repeated calls while an overlay is open do nothing, so at most one overlay is shown.
        /// </summary>
        public void ShowLoading()
        {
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
                ldngDialog = null;
            }
        }

        public void FinishAndMoveToLauncher()
        {
            // Starts LauncherScene and then finishes the current activity, so the context must be
            // an AppCompatActivity.
            _context.StartActivity(typeof(Scenes.LauncherScene));
            ((AppCompatActivity)_context).Finish();
        }
    }
}
