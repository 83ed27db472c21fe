/*
 * Extends the basic record shape with the date it was added and free-text details.
 */
using System;

namespace Quadatec.Remaining.Models.DatabaseModels
{
    public class Record : ViewModels.RecordBasic
    {
        public DateTime DateAdded { get; set; }
        public string Details { get; set; }
    }
}
