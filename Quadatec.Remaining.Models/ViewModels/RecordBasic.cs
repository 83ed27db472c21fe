/*
 * Basic record shape: identifier, title, due date and a Past flag.
 */
using System;

namespace Quadatec.Remaining.Models.ViewModels
{
    public class RecordBasic
    {
        public long ID { get; set; }
        public string Title { get; set; }
        public DateTime DueDate { get; set; }
        public bool Past { get; set; }
    }
}
