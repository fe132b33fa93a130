using GalaSoft.MvvmLight;
using Xamarin.Forms;

namespace AldaLin.Models
{
    /// <summary>
    /// A row of the side menu.
    /// </summary>
    public class MenuModel : ObservableObject
    {
        public string Name { get; set; }
        public string Icon { get; set; }
        public Color Color { get; set; }

        double menuItemOpacity;
        /// <summary>
        /// 1 for an open row, 0.3 for a locked one.
        /// </summary>
        public double MenuItemOpacity
        {
            get => menuItemOpacity;
            set
            {
                menuItemOpacity = value;
                RaisePropertyChanged(nameof(MenuItemOpacity));
            }
        }
    }
}
