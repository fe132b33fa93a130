/*
 * Code-behind for a Xamarin.Forms page whose content comes from paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Styles 
{
    public partial class DefaultTheme : ContentPage
    {
        public DefaultTheme()
        {
            // Loads the XAML markup; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
