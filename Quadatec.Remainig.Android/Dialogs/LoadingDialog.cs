/*
 * Wraps a non-cancelable AlertDialog that shows only an animated image on a transparent window, a
 * busy overlay that closes solely through Dismiss.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using static Android.Support.V7.App.AlertDialog;

namespace Quadatec.Remainig.Android.Dialogs
{
    public class LoadingDialog
    {
        private readonly AlertDialog _dialog;

        public LoadingDialog(Context context)
        {
            View view  = LayoutInflater.From(context).Inflate(Resource.Layout.loading, null, false);
            // The layout's image must hold an AnimationDrawable; otherwise the as-cast yields null
            // and the Start call throws.
            ImageView imgLdng = view.FindViewById<ImageView>(Resource.Id.imgLdng);
            (imgLdng.Drawable as global::Android.Graphics.Drawables.AnimationDrawable).Start();
            _dialog = new Builder(context).SetCancelable(false).SetView(view).Create();
            _dialog.Window.SetBackgroundDrawable(new global::Android.Graphics.Drawables.ColorDrawable(Color.Transparent));
        }

        public void Show() => _dialog.Show();

        public void Dismiss() => _dialog.Dismiss();
    }
}
