/*
 * Holds alert, message and button text plus a hasBackButton flag.
 */
namespace AldaLin.Models
{
    public class SuccessModel
    {
        public string Alert { get; set; }
        public string Message { get; set; }
        public string ButtonText { get; set; }
        public bool hasBackButton { get; set; }
    }
}
