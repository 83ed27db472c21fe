/*
 * Extends the basic user shape with password, confirmation password, security question and answer
 * fields.
 */
namespace Quadatec.Remaining.Models.DatabaseModels
{
    public class User : ViewModels.UserBasic
    {
        public string Password { get; set; }
        public string ConfPassword { get; set; }
        public string SecQues { get; set; }
        public string SecAns { get; set; }
    }
}
