/*
 * Drives a bottom-anchored password-recovery dialog whose buttons call into a ForgetWorker. The
 * worker reads the trimmed username and answer back through this class and reports results through
 * its setters and message helpers. Initialize must run before Show, Close or any property, because
 * it inflates the layout, binds every view and creates _dialog. The question label, answer field,
 * submit and cancel buttons and separator are toggled together through AnsweringEnabled. One
 * loading overlay is tracked in ldngDialog, so repeated ShowLoading calls never stack spinners.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Quadatec.Remaining.Dispatchers;
using Quadatec.Remaining.SceneWorkers;
using System;

namespace Quadatec.Remainig.Android.Dialogs
{
    class ForgetDialog : IForgetDialog
    {
        private AlertDialog _dialog;
        private readonly ForgetWorker _worker;
        private readonly Context _context;
        private EditText txtUsrnm, txtSecAns;
        private Button btnSbmt, btnCnsl, btnGtDta;
        private TextView lblSecQues;
        private View vuSprtr;
        /// <summary>
        /// Null whenever no loading overlay is on screen; ShowLoading and HideLoading keep that
        /// pairing.
        /// </summary>
        private LoadingDialog ldngDialog;

        public string LblSecQues { set => lblSecQues.Text = value; }

        /// <summary>
        /// Trimmed so stray spaces around the typed answer are dropped, e.g. "  blue " becomes
        /// "blue".
        /// </summary>
        public string TxtSecAns => txtSecAns.Text.Trim();

        public string TxtUsername => txtUsrnm.Text.Trim();

        /// <summary>
        /// One chained assignment gives all five answer-related views the same state, and Gone also
        /// frees their layout space, so with false only the username field and get-data button keep
        /// their state among the views this class holds.
        /// </summary>
        public bool AnsweringEnabled
        {
            set => txtSecAns.Visibility =
                lblSecQues.Visibility =
                btnCnsl.Visibility =
                btnSbmt.Visibility =
                vuSprtr.Visibility =
                value ?
                ViewStates.Visible : ViewStates.Gone;
        }

        public ForgetDialog(Context context)
        {
            _context = context;
            _worker = new ForgetWorker(this);
        }

        public void Close() => _dialog.Dismiss();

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
            // Inflated without a parent and with attachToRoot false, since the AlertDialog becomes
            // its container through SetView.
            var view = LayoutInflater.FromContext(_context).Inflate(Resource.Layout.forget, null, false);
            txtUsrnm = view.FindViewById<EditText>(Resource.Id.txtUsrnm);
            txtSecAns = view.FindViewById<EditText>(Resource.Id.txtSecAns);
            lblSecQues = view.FindViewById<TextView>(Resource.Id.lblSecQues);
            btnSbmt = view.FindViewById<Button>(Resource.Id.btnSbmt);
            btnCnsl = view.FindViewById<Button>(Resource.Id.btnCnsl);
            btnGtDta = view.FindViewById<Button>(Resource.Id.btnGtDta);
            vuSprtr = view.FindViewById<View>(Resource.Id.vuSprtr);

            btnSbmt.Click += (s, e) => _worker.Submit();
            btnCnsl.Click += (s, e) => _worker.Cancel();
            btnGtDta.Click += (s, e) => _worker.GetUserData();

            // Cancelable, so the back key can close it without going through the worker's Cancel.
            _dialog = new AlertDialog.Builder(_context).SetView(view)
                .SetCancelable(true)
                .Create();

            // A transparent background with a 20-pixel bottom inset, together with bottom gravity,
            // lets the dialog sit just above the screen's lower edge while playing the
            // DialogAnimation style.
            _dialog.Window.SetBackgroundDrawable(new InsetDrawable(new ColorDrawable(Color.Transparent), 0, 0, 0, 20));
            _dialog.Window.SetGravity(GravityFlags.Bottom);
            _dialog.Window.Attributes.WindowAnimations = Resource.Style.DialogAnimation;
        }

        public void ShowError(string message) => new DarkAlertDialog.Builder(_context)
            .SetTitle("Error")
            .SetMessage(message)
            .SetPositiveButton("Ok", () => { })
            .Create()
            .Show();

        public void FocusAnswer() => txtSecAns.RequestFocus();

        public void ShowChangePassword() => (new ChangePassDialog(_context)).Show();

        /// <summary>
        /// Opens a ChangePassDialog carrying the given id and answer, unlike ShowChangePassword,
        /// which uses the context-only constructor.
        /// </summary>
        public void ShowResetPassword(long id, string secAns) => (new ChangePassDialog(_context, id, secAns)).Show();

        /// <summary>
        /// Does nothing while an overlay is already showing, so repeated calls still show one
        /// overlay.
        /// </summary>
        public void ShowLoading()
        {
            if (ldngDialog == null)
            {
                ldngDialog = new LoadingDialog(_context);
                ldngDialog.Show();
            }
        }

        /// <summary>
        /// Nulls the field after dismissing so the next ShowLoading builds a fresh overlay; with
        /// none shown it is a no-op.
        /// </summary>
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
