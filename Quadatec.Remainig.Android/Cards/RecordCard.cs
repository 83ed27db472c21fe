/*
 * Feeds an Android list from the records of its own RecordCardWorker. The indexer, Count and
 * GetItemId all read the worker's Records list by position, and GetView fills one record_card row
 * for each position.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using Quadatec.Remaining.Models.ViewModels;
using Quadatec.Remaining.SceneWorkers;

namespace Quadatec.Remainig.Android.Cards
{
    public class RecordCard : BaseAdapter<RecordBasic>
    {
        #region Fields

        private readonly Activity _context;
        private readonly RecordCardWorker _worker;

        #endregion Fields

        public RecordCard(Activity context)
        {
            _context = context;
            _worker = new RecordCardWorker();
        }

        #region Adapter

        public override RecordBasic this[int position] => _worker.Records[position];

        public override int Count => _worker.Records.Count;

        public override long GetItemId(int position) => _worker.Records[position].ID;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row is reused and only its texts are rewritten. A new row is inflated
            // with attachToRoot false because the list adds it itself.
            View view = convertView ?? LayoutInflater.From(_context).Inflate(Resource.Layout.record_card, parent, false);
            view.FindViewById<TextView>(Resource.Id.lblTitl).Text = this[position].Title;
            // Day name, then day/month/year, then a 12-hour time with an AM/PM marker; the names
            // and marker follow the current culture.
            view.FindViewById<TextView>(Resource.Id.lblDudt).Text = this[position].DueDate.ToString("ddd dd/MM/yyyy 'at' hh:mm tt");
            view.FindViewById<TextView>(Resource.Id.lblStts).Text = this[position].Past ? "Passed" : "Remaining";
            return view;
        }

        #endregion Adapter
    }
}
