namespace Quadatec.Remaining.Models.ViewModels
{
    public class UserBasic
    {
        public string T { get; set; }
        public long ID { get; set; }
        public string DisplayName { get; set; }
    }
}
