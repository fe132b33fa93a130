/*
 * Landing page that sizes its scan and login buttons to the screen width, then pushes the login or
 * scan page. Before each push it sets a shared application-context flag recording which button was
 * used.
 */
using System;
using AldaLin.AppServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingView : ContentPage
    {
        public LandingView()
        {
            InitializeComponent();
            // Tablets get buttons three quarters of App.ScreenWidth wide and other devices half: a
            // width of 800 gives 600 or 400.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                ScanBtn.WidthRequest = (App.ScreenWidth * 3) / 4;
                LoginBtn.WidthRequest = (App.ScreenWidth * 3) / 4;
            }
            else
            {
                ScanBtn.WidthRequest = App.ScreenWidth / 2;
                LoginBtn.WidthRequest = App.ScreenWidth / 2;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Each time the page shows, AppResumed on the shared context is reset to false.
            AldaLinApplicationContext.Instance.AppResumed = false;

        }
        private void LoginBtn_Clicked(object sender, EventArgs e)
        {
            // Login clears this flag, while the scan button sets it to true.
            AldaLinApplicationContext.Instance.hasNavigatedFromLandingPage = false;
            Navigation.PushAsync(new LoginView());
        }

        private void ScanBtn_Clicked(object sender, EventArgs e)
        {
            AldaLinApplicationContext.Instance.hasNavigatedFromLandingPage = true;
            Navigation.PushAsync(new ScanPage());
        }
    }
}
