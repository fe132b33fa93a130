using AldaLin.Utility;
using Xamarin.Forms;

namespace AldaLin.Models
{
    /// <summary>
    /// One block of a visit card's information: the contact, or a site or lab mandatory.
    /// </summary>
    public class VisitInfoModel
    {
        public string Header { get; set; }
        public string Description { get; set; }
        public string Picture { get; set; } = GeneralNames.Dots;
        public Color IsVisibleBoxView { get; set; } = Color.LightGray;
    }
}
