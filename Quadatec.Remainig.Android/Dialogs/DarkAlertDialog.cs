/*
 * Wraps an Android AlertDialog around a custom dark layout with a title, a message and up to two
 * buttons, assembled through a nested fluent Builder. The Builder inflates the layout in its
 * constructor, and each setter fills in the view and returns the builder. Create then builds the
 * platform dialog, styles its window and returns the wrapper, which can only be shown. A button
 * click runs the given callback and then closes the dialog.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using System;

namespace Quadatec.Remainig.Android.Dialogs
{
    public class DarkAlertDialog
    {
        #region Fields

        AlertDialog _dialog;

        #endregion Fields

        /// <summary>
        /// Private, so instances come only from Builder, which fills in _dialog during Create.
        /// </summary>
        private DarkAlertDialog()
        {

        }

        public void Show()
        {
            // Requires Create to have run, since _dialog stays null until then.
            _dialog.Show();
        }

        private void Dismiss()
        {
            // Uses Cancel rather than Dismiss, so Android reports the close as a cancellation
            // before dismissing. Only the Builder's button handlers call this.
            _dialog.Cancel();
        }

        public class Builder
        {
            #region Fields

            private readonly DarkAlertDialog _daDialog;
            private readonly AlertDialog.Builder _dialog;
            private readonly TextView txtTitl;
            private readonly TextView txtMsg;
            private readonly Button btnNgtv;
            private readonly Button btnPstv;
            private readonly View vuSprtr;
            private readonly Context _context;

            #endregion Fields

            public Builder(Context context)
            {
                _context = context;
                _daDialog = new DarkAlertDialog();
                View view = LayoutInflater.From(context).Inflate(Resource.Layout.dark_alert, null, false);
                txtMsg = view.FindViewById<TextView>(Resource.Id.TxtMsg);
                txtTitl = view.FindViewById<TextView>(Resource.Id.TxtTitle);
                btnPstv = view.FindViewById<Button>(Resource.Id.BtnPstv);
                btnNgtv = view.FindViewById<Button>(Resource.Id.BtnNgtv);
                vuSprtr = view.FindViewById(Resource.Id.VuSprtr);
                _dialog = new AlertDialog.Builder(context).SetView(view);
            }

            public DarkAlertDialog.Builder SetTitle(string title)
            {
                txtTitl.Text = title;
                return this;
            }

            public DarkAlertDialog.Builder SetMessage(string message)
            {
                txtMsg.Text = message;
                return this;
            }

            public DarkAlertDialog.Builder SetPositiveButton(string text, Action func)
            {
                btnPstv.Visibility = ViewStates.Visible;
                btnPstv.Text = text;
                // Each call adds another handler, so setting the same button twice runs both
                // callbacks on one click. A null callback just closes the dialog.
                btnPstv.Click += (s, e) => 
                { 
                    func?.Invoke(); 
                    _daDialog.Dismiss(); 
                };
                return this;
            }

            public DarkAlertDialog.Builder SetNegativeButton(string text, Action func)
            {
                btnNgtv.Visibility = ViewStates.Visible;
                btnNgtv.Text = text;
                btnNgtv.Click += (s, e) =>
                {
                    func?.Invoke();
                    _daDialog.Dismiss();
                };
                return this;
            }

            public DarkAlertDialog Create()
            {
                // Builds a new platform dialog on every call and stores it on the same wrapper,
                // replacing any earlier one.
                _daDialog._dialog = _dialog.Create();
                _daDialog._dialog.Window.SetBackgroundDrawable(new InsetDrawable(new ColorDrawable(Color.Transparent), 0, 0, 0, 20));
                _daDialog._dialog.Window.SetGravity(GravityFlags.Bottom);
                _daDialog._dialog.Window.Attributes.WindowAnimations = Resource.Style.PauseDialogAnimation;
                // The divider between the buttons shows only when both buttons are visible. With a
                // single Ok button, as the other dialogs here use, it is hidden.
                vuSprtr.Visibility = btnNgtv.Visibility == ViewStates.Visible && btnPstv.Visibility == ViewStates.Visible ? ViewStates.Visible : ViewStates.Gone;
                return _daDialog;
            }

            public DarkAlertDialog.Builder SetCancelable(bool cancelable)
            {
                // Changes only the platform builder, so it takes effect only if called before
                // Create.
                _dialog.SetCancelable(cancelable);
                return this;
            }
        }
    }
}
