/*
 * Code-behind for a Xamarin.Forms login page that binds to the shared login view model and passes
 * itself to it as LoginViewModel.ILoginView, so the view model can call back into the page. The
 * constructor sets up the binding and sizes the login button from the screen width. OnAppearing
 * and the focus handlers clear the error state and restore the dark blue underlines, while
 * Errorvalidation paints both fields red. Other handlers toggle password visibility, hide the
 * keyboard or push other pages.
 */
using AldaLin.AppServices;
using AldaLin.Behaviors;
using AldaLin.ExtendedControls;
using AldaLin.Interfaces;
using AldaLin.ViewModels;
using AldaLin.Views.MasterDetailMenu;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views
{
    public partial class LoginView : ContentPage, LoginViewModel.ILoginView
    {
        LoginViewModel loginViewModel;
        public LoginView()
		{
            InitializeComponent();
            // A new application-wide cancellation token is generated each time this page is
            // constructed.
            AldaLinApplicationContext.GenerateNewCancellationToken();

            // Bindable context
            loginViewModel = App.Locator.Login;
            BindingContext = loginViewModel;
            // Attach receives the page only after BindingContext is set, linking the view model to
            // it through the ILoginView interface.
            loginViewModel.Attach(this);

            //Button width decreased for the Tablet
            if (Device.Idiom == TargetIdiom.Phone)
                LoginBtn.WidthRequest = App.ScreenWidth * 3 / 4;
            else
                LoginBtn.WidthRequest = App.ScreenWidth / 2;

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AldaLinApplicationContext.Instance.AppResumed = false;
            // Credentials and the error flag are cleared on every appearance, so returning to this
            // page never shows earlier input.
            loginViewModel.UserEmail = string.Empty;
            loginViewModel.Password = string.Empty;
            loginViewModel.NotValid = false;
            pwdline.Color = (Color)Xamarin.Forms.Application.Current.Resources["DarkBlue"];
            emailline.Color = (Color)Xamarin.Forms.Application.Current.Resources["DarkBlue"];
        }

        private void LoginAsExpert_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new LoginAsExpertPage(), true);
        }

        public void NavigationToMaster()
        {
            Navigation.PushModalAsync(new MasterDetail());
        }

        private void PwdControl_Focused(object sender, FocusEventArgs e)
        {
            loginViewModel.NotValid = false;
            pwdline.Color = (Color)Xamarin.Forms.Application.Current.Resources["DarkBlue"];
            emailline.Color = (Color)Xamarin.Forms.Application.Current.Resources["DarkBlue"];
            // The email text color is reset only when its validator passes, so an invalid email
            // stays red.
            if (emailvalidator.IsValid)
            {
                EmailControl.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["DarkBlue"];
            }
        }
        private void EmailControl_Focused(object sender, FocusEventArgs e)
        {
            loginViewModel.NotValid = false;
            pwdline.Color = (Color)Xamarin.Forms.Application.Current.Resources["DarkBlue"];
            emailline.Color = (Color)Xamarin.Forms.Application.Current.Resources["DarkBlue"];
        }
        public void Errorvalidation()
        {
            emailline.Color = (Color)Xamarin.Forms.Application.Current.Resources["Red"];
            EmailControl.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["Red"];
            pwdline.Color = (Color)Xamarin.Forms.Application.Current.Resources["Red"];
            PwdControl.TextColor = (Color)Xamarin.Forms.Application.Current.Resources["Red"];
            // The password is cleared after a failed attempt, while the email text is kept.
            PwdControl.Text = "";
        }

        private void Eye_Tapped(object sender, EventArgs e)
        {
            Image eye = (Image)sender;
            // The current icon holds the state: eyepass.png means the password is masked, so a tap
            // reveals it and switches to eye.png.
            if (eye.Source as FileImageSource == "eyepass.png")
            {
                eye.Source = "eye.png";
                PwdControl.IsPassword = false;
            }
            else
            {
                eye.Source = "eyepass.png";
                PwdControl.IsPassword = true;
            }
        }

        private void EmailControl_Completed(object sender, EventArgs e)
        {
            // The platform-specific keyboard helper is resolved through DependencyService on each
            // Completed event.
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
        }

        private void PwdControl_Completed(object sender, EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
        }
        public void NavigateForgotPassword()
        {
            Navigation.PushAsync(new ForgotPasswordView(), true);
        }
    }
}
