/*
 * Shows a password-reset email form bound to the view model taken from App.Locator. The page
 * registers itself through Attach as that view model's view interface, whose members turn the
 * email field red on a validation error and push a success page. Focusing the field clears the
 * error state and restores dark blue.
 */
using AldaLin.ViewModels;
using AldaLin.Models;
using AldaLin.AppServices;
using Xamarin.Essentials;
using System;
using Xamarin.Forms;
using AldaLin.Interfaces;

namespace AldaLin.Views
{
    public partial class ForgotPasswordView : ContentPage, ForgotPasswordViewModel.IForgotPasswordView
    {
        private ForgotPasswordViewModel forgotPasswordViewModel;

        public ForgotPasswordView()
        {
            InitializeComponent();
            forgotPasswordViewModel = App.Locator.ForgotPassword;
            BindingContext = forgotPasswordViewModel;
            forgotPasswordViewModel.Attach(this);            
            forgotPasswordViewModel.clear();


            // The button takes three quarters of the screen width on tablets and half on other
            // devices; for example, a ScreenWidth of 800 gives 600 or 400.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                btn.WidthRequest = App.ScreenWidth*3/4;
            }
            else
            {
                btn.WidthRequest = App.ScreenWidth/2;
            }
        }

        private void EmailControl_Completed(object sender, EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
        }

        private void EmailControl_Focused(object sender, FocusEventArgs e)
        {
            // Undoes Errorvalidation's red styling once the user returns to the field.
            forgotPasswordViewModel.NotValid = false;
            emailline.Color = (Color)Application.Current.Resources["DarkBlue"];
            EmailControl.TextColor = (Color)Application.Current.Resources["DarkBlue"];
        }

        public void Errorvalidation()
        {
            emailline.Color = (Color)Application.Current.Resources["Red"];
            EmailControl.TextColor = (Color)Application.Current.Resources["Red"];
        }

        public void NavigateSucessView(SuccessModel successModel)
        {
            Navigation.PushAsync(new SucessPage(successModel));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            AldaLinApplicationContext.Instance.AppResumed = false;
        }
    }
}
