/*
 * Code-behind for a password-change screen. It takes its view model from App.Locator, binds to it,
 * and attaches itself as the view model's IChangePasswordView, which gives the view model access
 * to NavigateSucessView. Focus and unfocus handlers on the three password entries set the view
 * model's validation flags: focusing an entry clears its flag, and leaving an entry recomputes it.
 * Each eye tap toggles masking on one entry. OnAppearing clears fields and flags, unless the app
 * has just resumed.
 */
using AldaLin.AppServices;
using AldaLin.ExtendedControls;
using AldaLin.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage, ChangePasswordViewModel.IChangePasswordView
    {
        ChangePasswordViewModel changePasswordViewModel;
        public ChangePasswordPage()
        {
            InitializeComponent();
            changePasswordViewModel = App.Locator.ChangePassword;
            BindingContext = changePasswordViewModel;
            // Passes this page as the view interface, which lets the view model reach
            // NavigateSucessView on this instance.
            changePasswordViewModel.Attach(this);
            // The button width depends on the device idiom. With a ScreenWidth of 800, a tablet
            // gets 600 and other devices get 400.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                btn.WidthRequest = App.ScreenWidth * 3 / 4;
            }
            else
            {
                btn.WidthRequest = App.ScreenWidth/2;
            }
        }

        private void CNewPwdControl_Unfocused(object sender, FocusEventArgs e)
        {
            // The check runs only when both fields are non-empty, so MatchNotValid stays as it was
            // when either is empty. Equals compares case-sensitively, so "Abc" against "abc"
            // counts as a mismatch.
            if(!string.IsNullOrEmpty(changePasswordViewModel.ConfirmNewPwd) && !string.IsNullOrEmpty(changePasswordViewModel.NewPwd))
            {
                changePasswordViewModel.MatchNotValid = !changePasswordViewModel.ConfirmNewPwd.Equals(changePasswordViewModel.NewPwd);
            }
        }

        private void CNewPwdControl_Focused(object sender, FocusEventArgs e)
        {
            changePasswordViewModel.MatchNotValid = false;
        }

        private void NewPwdControl_Focused(object sender, FocusEventArgs e)
        {
            changePasswordViewModel.MatchErrorMessage = false;
        }

       

        private void NewPwdControl_Unfocused(object sender, FocusEventArgs e)
        {
            if (!string.IsNullOrEmpty(changePasswordViewModel.CurrentPwd) && !string.IsNullOrEmpty(changePasswordViewModel.NewPwd))
            {
                // Sets MatchErrorMessage to true when the new password equals the current one.
                // This flags reuse, not a mismatch.
                changePasswordViewModel.MatchErrorMessage = changePasswordViewModel.CurrentPwd.Equals(changePasswordViewModel.NewPwd);
            }
        }

        private void Eye_Tapped(object sender, EventArgs e)
        {

            Image eye = (Image)sender;
            // Compares the image's file name with "eyepass.png". A match unmasks the entry and
            // shows eye.png. Any other name, including eye.png, takes the else branch, which masks
            // the entry again.
            if ((string)(eye.Source as FileImageSource) == "eyepass.png")
            {
                eye.Source = (FileImageSource)ImageSource.FromFile("eye.png");
                OldPwdControl.IsPassword = false;
            }
            else
            {
                eye.Source = (FileImageSource)ImageSource.FromFile("eyepass.png");
                OldPwdControl.IsPassword = true;
            }
        }
        /// <summary>
        /// Same toggle as Eye_Tapped, applied to the new-password entry.
        /// </summary>
        private void NewPwdEye_Tapped(object sender, EventArgs e)
        {

            Image eye = (Image)sender;
            if ((string)(eye.Source as FileImageSource) == "eyepass.png")
            {
                eye.Source = (FileImageSource)ImageSource.FromFile("eye.png");
                NewPwdControl.IsPassword = false;
            }
            else
            {
                eye.Source = (FileImageSource)ImageSource.FromFile("eyepass.png");
                NewPwdControl.IsPassword = true;
            }
        }
        /// <summary>
        /// Same toggle as Eye_Tapped, applied to the confirm entry.
        /// </summary>
        private void CNewPwdEye_Tapped(object sender, EventArgs e)
        {

            Image eye = (Image)sender;
            if ((string)(eye.Source as FileImageSource) == "eyepass.png")
            {
                eye.Source = (FileImageSource)ImageSource.FromFile("eye.png");
                CNewPwdControl.IsPassword = false;
            }
            else
            {
                eye.Source = (FileImageSource)ImageSource.FromFile("eyepass.png");
                CNewPwdControl.IsPassword = true;
            }
        }

        public void NavigateSucessView(Models.SuccessModel successModel)
        {
            // Removes the stored token and user details first. The main page is then replaced by a
            // fresh navigation root around the success page, so the old page stack is discarded.
            UserContext.Instance.RemoveToken();
            UserContext.Instance.RemoveAllUserDeatild();
            Application.Current.MainPage = new NavigationPage(new SucessPage(successModel))
            {
                BarBackgroundColor = (Color)Application.Current.Resources["DarkBlue"],
                BarTextColor = Color.White
            };
        }

       

        private void OldPwdControl_Focused(object sender, FocusEventArgs e)
        {
            changePasswordViewModel.NotValid = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // On a normal appearance, all inputs and flags are reset. After a resume, the inputs
            // are kept and AppResumed is set back to false, so the next appearance resets them
            // again.
            if (!AldaLinApplicationContext.Instance.AppResumed)
            {
                changePasswordViewModel.ConfirmNewPwd = string.Empty;
                changePasswordViewModel.CurrentPwd = string.Empty;
                changePasswordViewModel.NewPwd = string.Empty;
                changePasswordViewModel.MatchErrorMessage = false;
                changePasswordViewModel.MatchNotValid = false;
                changePasswordViewModel.NotValid = false;
            }
            else
            {
                AldaLinApplicationContext.Instance.AppResumed = false;
            }
        }
    }
}
