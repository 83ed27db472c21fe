/*
 * Builds the login dialog on a LauncherScene and wires its three buttons to a LoginWorker, which
 * reads the trimmed credentials back and calls the navigation and feedback methods here.
 * Initialize must run before Show or Close, since it creates _dialog and wires the buttons.
 * LoggedIn hands control to the launcher's ShowHomeScreen, while the sign-up and
 * forgotten-password paths each open a fresh dialog on the same launcher. Loading uses the same
 * single-overlay pattern as the other dialogs.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using Quadatec.Remainig.Android.Scenes;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.SceneWorkers;
using System;
using Xamarin.Essentials;

namespace Quadatec.Remainig.Android.Dialogs
{
    public class LoginDialog : ILoginDialog
    {
        private readonly LauncherScene _launcher;
        private readonly LoginWorker _worker;
        private EditText txtUsrnm, txtPswrd;
        private Button btnLgn, btnFrgtPswrd, btnRgstr;
        private AlertDialog _dialog;
        private LoadingDialog ldngDialog;

        public string TxtPassword => txtPswrd.Text.Trim();

        public string TxtUsername => txtUsrnm.Text.Trim();

        /// <summary>
        /// Write-only; stores the flag in Xamarin.Essentials Preferences under "update3_0passed",
        /// so it persists across app restarts.
        /// </summary>
        public bool Update3_0Passed
        {
            set => Preferences.Set("update3_0passed", value);
        }

        public LoginDialog(LauncherScene launcher)
        {
            _launcher = launcher;
            // The worker receives the absolute path of the app's private files directory.
            _worker = new LoginWorker(this, launcher.FilesDir.AbsolutePath);
        }

        public void Initialize()
        {
            var view = LayoutInflater.From(_launcher).Inflate(Resource.Layout.login, null, false);
            txtUsrnm = view.FindViewById<EditText>(Resource.Id.txtUsrnm);
            txtPswrd = view.FindViewById<EditText>(Resource.Id.txtPswrd);
            btnLgn = view.FindViewById<Button>(Resource.Id.btnLgn);
            btnRgstr = view.FindViewById<Button>(Resource.Id.btnRgstr);
            btnFrgtPswrd = view.FindViewById<Button>(Resource.Id.btnFrgtPswrd);

            btnLgn.Click += (s, e) => _worker.SubmitLogin();
            btnRgstr.Click += (s, e) => _worker.RegisterNewUser();
            btnFrgtPswrd.Click += (s, e) => _worker.ForgetPassword();

            // Cancelable, so the back key can close it without going through the worker.
            _dialog = new AlertDialog.Builder(_launcher).SetView(view)
                .SetCancelable(true)
                .Create();

            // The 20-pixel bottom inset on a transparent background, plus bottom gravity, places
            // the dialog just above the lower edge.
            _dialog.Window.SetBackgroundDrawable(new InsetDrawable(new ColorDrawable(Color.Transparent), 0, 0, 0, 20));
            _dialog.Window.SetGravity(GravityFlags.Bottom);
            _dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }

        public void Close() => _dialog.Dismiss();

        public void Show() => _dialog.Show();

        public void ToastMessage(string message) => Toast.MakeText(_launcher, message, ToastLength.Long).Show();

        /// <summary>
        /// Helper that shows an error alert on the screen
        /// </summary>
        /// <param name="message">
        ///     A string instance representing the message to view
        /// </param>
        public void ViewError(string message) => new DarkAlertDialog.Builder(_launcher)
                                                .SetMessage(message)
                                                .SetTitle("Error")
                                                .SetPositiveButton("Ok", () => { })
                                                .Create()
                                                .Show();

        public void ShowSignUpDialog() => (new SignupDialog(_launcher)).Show();

        public void ShowForgetDialog() => (new ForgetDialog(_launcher)).Show();

        public void LoggedIn() => _launcher.ShowHomeScreen();

        /// <summary>
        /// The null check keeps repeated calls to a single overlay; HideLoading clears the field so
        /// the next call creates a new one.
        /// </summary>
        public void ShowLoading()
        {
            if(ldngDialog == null)
            {
                ldngDialog = new LoadingDialog(_launcher);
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
