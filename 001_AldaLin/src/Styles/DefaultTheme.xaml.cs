using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Styles 
{
    [XamlFilePath("Styles/DefaultTheme.xaml")]
    public partial class DefaultTheme : ContentPage
    {
        public DefaultTheme()
        {
            // Loads Styles/DefaultTheme.xaml; without this call the page stays empty.
            InitializeComponent();
        }
    }
}
