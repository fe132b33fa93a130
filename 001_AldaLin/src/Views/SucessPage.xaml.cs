/*
 * Shows a success screen filled from a SuccessModel, and clears the app context's resumed flag
 * whenever the page appears.
 */
using AldaLin.AppServices;
using AldaLin.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SucessPage : ContentPage
    {
        public SucessPage()
        {
            InitializeComponent();
        }

        public SucessPage(SuccessModel successModel)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, true);
            // The model decides whether a back button shows; the parameterless constructor sets
            // neither the navigation options nor these texts.
            NavigationPage.SetHasBackButton(this, successModel.hasBackButton);

            successView.LblAlertText = successModel.Alert;
            successView.LblText = successModel.Message;
            successView.BtnText = successModel.ButtonText;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, not only the first.
            AldaLinApplicationContext.Instance.AppResumed = false;
        }
    }
}
