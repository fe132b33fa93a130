using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AldaLin.Behaviors;
using AldaLin.Models;
using AldaLin.Resources;
using AldaLin.Services.AldaLinService;
using AldaLin.Services.SessionService;
using AldaLin.Services.AldaLin;
using AldaLin.Utility;
using AldaLin.ViewModels;
using AldaLin.Views.Template;
using AldaLin.Views.Template.Product;

using Xamarin.Essentials;

namespace AldaLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage, HomePageViewModel.IHomePageView
    {
        public HomePage()
        {
            this.InitializeComponent();
        }
    }
}
