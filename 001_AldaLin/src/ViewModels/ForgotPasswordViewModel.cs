/*
 * Backs the forgot-password screen by taking the user's email and asking ResetPasswordLinkService
 * for a reset link. On success it hands a success message to the attached view; on failure it
 * shows the service's error. Attach must be called before a submit, since both outcomes call back
 * into the view, and clear resets the fields for reuse.
 */
using GalaSoft.MvvmLight;
using AldaLin.DataLayer.Services;
using AldaLin.Models;
using AldaLin.ViewModels.Base;
using System.Windows.Input;
using Xamarin.Forms;

namespace AldaLin.ViewModels
{
    public class ForgotPasswordViewModel : BaseViewModel
    {
        private IForgotPasswordView View;

        string userEmail;
        string errorMessage;
        bool notValid;

        /// <summary>
        /// A new instance is created on every accepted submit.
        /// </summary>
        ResetPasswordLinkService resetPasswordLinkService;

        public void Attach(IForgotPasswordView view)
        {
            View = view;
        }

        public string UserEmail
        {
            get => userEmail;
            set
            {
                userEmail = value;
                RaisePropertyChanged(nameof(UserEmail));
            }
        }
        public string ErrorMessage
        {
            get => errorMessage;
            set
            {
                errorMessage = value;
                RaisePropertyChanged(nameof(ErrorMessage));
            }
        }
        public bool NotValid
        {
            get => notValid;
            set
            {
                notValid = value;
                RaisePropertyChanged(nameof(NotValid));
            }
        }

        public ICommand SendRequestLinkCommand { get; set; }

        public ForgotPasswordViewModel()
        {
            SendRequestLinkCommand = new Command(SendForgotPasswordRequestLinkAsync);
        }

        /// <summary>
        /// The indicator is shown before the button check and hidden at the end, so a tap that
        /// fails the checks only flashes it. Only a Button parameter whose background equals the
        /// LightGreen resource sends the request.
        /// </summary>
        async void SendForgotPasswordRequestLinkAsync(object obj)
        {
            ShowIndicater();
            Button button = obj as Button;
            if (button != null)
            {
                if (button.BackgroundColor == (Color)Application.Current.Resources["LightGreen"])
                {
                    resetPasswordLinkService = new ResetPasswordLinkService();
                    var linkValid = await resetPasswordLinkService.GetResetPasswordUrl(UserEmail);
                    // On success NotValid is cleared before navigating. On failure the message is
                    // shown, NotValid is raised and the view is told through Errorvalidation.
                    if (linkValid.Status)
                    {
                        NotValid = false;
                        var successModel = new SuccessModel
                        {
                            Alert = "Password reset email sent!",
                            Message = "An email has been sent to registered email address. Click on the link in the email to reset your password",
                            ButtonText = "Login",
                            hasBackButton = false
                        };
                        View.NavigateSucessView(successModel);
                    }
                    else
                    {
                        ErrorMessage = linkValid.Message;
                        NotValid = true;
                        View.Errorvalidation();
                    }
                }
            }
            HideIndicater();
        }

        /// <summary>
        /// Clears the email and any shown error, and leaves the view and the service as they are.
        /// </summary>
        public void clear()
        {
            ErrorMessage = string.Empty;
            UserEmail = string.Empty;
            NotValid = false;

        }

        public interface IForgotPasswordView
        {
            void Errorvalidation();
            void NavigateSucessView(SuccessModel successModel);

        }
    }
}
