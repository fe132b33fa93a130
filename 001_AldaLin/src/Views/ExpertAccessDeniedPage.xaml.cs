/*
 * Loads the page's XAML layout, then clears cookies through a platform-registered service.
 */
using AldaLin.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpertAccessDeniedPage : ContentPage
    {
        public ExpertAccessDeniedPage()
        {
            InitializeComponent();
            // Each platform must register an IClearCookies implementation, or Get returns null
            // here.
            DependencyService.Get<IClearCookies>().Clear();
        }
    }
}
