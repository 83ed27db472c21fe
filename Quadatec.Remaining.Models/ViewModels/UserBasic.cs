/*
 * Basic user shape: a token, identifier and display name.
 */
namespace Quadatec.Remaining.Models.ViewModels
{
    public class UserBasic
    {
        public string Token { get; set; }
        public long ID { get; set; }
        public string DisplayName { get; set; }
    }
}
