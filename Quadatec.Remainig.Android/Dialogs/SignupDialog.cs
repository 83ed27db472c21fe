/*
 * Collects new-account details in a bottom dialog and routes submit and cancel to a SignupWorker,
 * which reads every field back trimmed through the getters. Initialize must run before Show or
 * Close, because it inflates the layout, binds the eight views and builds _dialog. Close and
 * ShowLogin both open a new LoginDialog, so the context given here has to be a LauncherScene. The
 * dialog is not cancelable, so the back key does not dismiss it.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Quadatec.Remainig.Android.Scenes;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.SceneWorkers;
using Xamarin.Essentials;

namespace Quadatec.Remainig.Android.Dialogs
{
    public class SignupDialog : ISignupDialog
    {
        private AlertDialog _dialog;
        private readonly SignupWorker _worker;
        private readonly Context _context;
        private EditText txtUsrnm, txtPswrd, txtDsplyNm, txtSecQues, txtSecAns, txtCnfPswrd;
        private Button btnSbmt, btnCnsl; 
        private LoadingDialog ldngDialog;

        public string TxtDisplayName => txtDsplyNm.Text.Trim();

        public string TxtSecAns => txtSecAns.Text.Trim();

        public string TxtSecQues => txtSecQues.Text.Trim();

        /// <summary>
        /// Both password getters trim the same way, so " abc " and "abc" read identically.
        /// </summary>
        public string TxtPassword => txtPswrd.Text.Trim();

        public string TxtConfirmPassword => txtCnfPswrd.Text.Trim();

        public string TxtUsername => txtUsrnm.Text.Trim();

        /// <summary>
        /// Only stores the context and creates the worker; the views and _dialog stay null until
        /// Initialize.
        /// </summary>
        public SignupDialog(Context context)
        {
            _context = context;
            _worker = new SignupWorker(this);
        }

        /// <summary>
        /// Dismisses itself, then opens a new LoginDialog; the context must be a LauncherScene,
        /// because the as-cast otherwise passes null and the LoginDialog constructor dereferences
        /// it.
        /// </summary>
        public void Close()
        {
            _dialog.Dismiss();
            (new LoginDialog(_context as LauncherScene)).Show();
        }

        public void Show() => _dialog.Show();

        public void ToastMessage(string message) => Toast.MakeText(_context, message, ToastLength.Long).Show();

        /// <summary>
        /// Helper that shows an error alert on the screen
        /// </summary>
        /// <param name="message">
        ///     A string instance representing the message to view
        /// </param>
        public void ViewError(string message) => new DarkAlertDialog.Builder(_context)
                                                .SetMessage(message)
                                                .SetTitle("Error")
                                                .SetPositiveButton("Ok", () => { })
                                                .Create()
                                                .Show();

        /// <summary>
        /// Helper that shows a message alert on the screen
        /// </summary>
        /// <param name="title">
        ///     A string instance representing the alert title
        /// </param>
        /// <param name="message">
        ///     A string instance representing the message to view
        /// </param>
        public void ViewMessage(string title, string message) => new DarkAlertDialog.Builder(_context)
                                                .SetMessage(message)
                                                .SetTitle(title)
                                                .SetPositiveButton("Ok", () => { })
                                                .Create()
                                                .Show();

        public void Initialize()
        {
            var view = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.signup, null, false);
            txtUsrnm = view.FindViewById<EditText>(Resource.Id.txtUsrnm);
            txtPswrd = view.FindViewById<EditText>(Resource.Id.txtPswrd);
            txtCnfPswrd = view.FindViewById<EditText>(Resource.Id.txtCnfPswrd);
            txtDsplyNm = view.FindViewById<EditText>(Resource.Id.txtDsplyNm);
            txtSecQues = view.FindViewById<EditText>(Resource.Id.txtSecQues);
            txtSecAns = view.FindViewById<EditText>(Resource.Id.txtSecAns);
            btnSbmt = view.FindViewById<Button>(Resource.Id.btnSbmt);
            btnCnsl = view.FindViewById<Button>(Resource.Id.btnCnsl);

            btnSbmt.Click += (s, e) => _worker.Submit();
            btnCnsl.Click += (s, e) => _worker.Cancel();
            
            // Not cancelable, unlike the login and forget dialogs, so the back key leaves it open.
            _dialog = new AlertDialog.Builder(_context).SetView(view)
                .SetCancelable(false)
                .Create();

            // A transparent background with a 20-pixel bottom inset and bottom gravity keeps the
            // dialog just above the lower edge, animated by DialogAnimation.
            _dialog.Window.SetBackgroundDrawable(new InsetDrawable(new ColorDrawable(Color.Transparent), 0, 0, 0, 20));
            _dialog.Window.SetGravity(GravityFlags.Bottom);
            _dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }

        /// <summary>
        /// Unlike Close, this leaves the signup dialog open beneath the new login dialog.
        /// </summary>
        public void ShowLogin() => (new LoginDialog(_context as LauncherScene)).Show();

        /// <summary>
        /// Shows at most one overlay at a time; HideLoading resets the field so a later call builds
        /// a fresh LoadingDialog.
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
    }
}
