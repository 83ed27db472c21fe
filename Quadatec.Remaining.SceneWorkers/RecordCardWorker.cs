/*
 * Exposes Data.Engine.Records, read once at construction, as the list that record cards display.
 */
using Quadatec.Remaining.Metadata;
using Quadatec.Remaining.Models.ViewModels;
using System.Collections.Generic;

namespace Quadatec.Remaining.SceneWorkers
{
    public class RecordCardWorker
    {
        public List<RecordBasic> Records { get; }
        public RecordCardWorker()
        {
            Records = Data.Engine.Records;
        }
    }
}
