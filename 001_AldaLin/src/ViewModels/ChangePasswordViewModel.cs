/*
 * Backs the change-password screen by holding the three password entries and the error flags the
 * page binds to. On submit it sends a change request through LoginServices. The view must be
 * attached first, because a successful change is reported by calling back into it to show a
 * success page. Failures stay on this screen through NotValid and ErrorMessage.
 */
using System.Windows.Input;
using GalaSoft.MvvmLight;
using AldaLin.AppServices;
using AldaLin.DataLayer.Services;
using AldaLin.Models;
using AldaLin.ViewModels.Base;
using Xamarin.Forms;

namespace AldaLin.ViewModels
{
    public class ChangePasswordViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by Attach and read only on a successful change, so Attach must run before any submit
        /// that succeeds.
        /// </summary>
        private IChangePasswordView View;

        public void Attach(IChangePasswordView view)
        {
            this.View = view;
        }

        public ICommand SubmitCommand { get; set; }

        bool notValid;
        bool matchNotValid;
        string errorMessage;
        /// <summary>
        /// Despite its name this is a flag; it is set to true when the new password equals the
        /// current one.
        /// </summary>
        bool matchErrorMessage;
        string currentPwd;
        string newPwd;
        string confirmNewPwd;
        public ChangePasswordViewModel()
        {
            SubmitCommand = new Command(SubmitClicked);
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
        public bool MatchNotValid
        {
            get => matchNotValid;
            set
            {
                matchNotValid = value;
                RaisePropertyChanged(nameof(MatchNotValid));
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
        public bool MatchErrorMessage
        {
            get => matchErrorMessage;
            set
            {
                matchErrorMessage = value;
                RaisePropertyChanged(nameof(MatchErrorMessage));
            }
        }
        public string CurrentPwd
        {
            get => currentPwd;
            set
            {
                currentPwd = value;
                RaisePropertyChanged(nameof(CurrentPwd));
            }
        }
        public string NewPwd
        {
            get => newPwd;
            set
            {
                newPwd = value;
                RaisePropertyChanged(nameof(NewPwd));
            }
        }
        public string ConfirmNewPwd
        {
            get => confirmNewPwd;
            set
            {
                confirmNewPwd = value;
                RaisePropertyChanged(nameof(ConfirmNewPwd));
            }
        }

        /// <summary>
        /// Receives the tapped Button as the command parameter; any other parameter, including
        /// null, makes the submit do nothing. CurrentPwd and ConfirmNewPwd must be non-null here,
        /// because Equals is called on them.
        /// </summary>
        async void SubmitClicked(object obj)
        {
            Button button = obj as Button;
            if (button != null)
            {
                // The button submits only while its background equals the LightGreen app resource;
                // with any other colour the tap is ignored.
                if (button.BackgroundColor == (Color)Application.Current.Resources["LightGreen"])
                {
                    // Checks run in order: the new password must differ from the current one, then
                    // the confirmation must match, and only then is the request sent.
                    if (!CurrentPwd.Equals(NewPwd))
                    {
                        if (ConfirmNewPwd.Equals(newPwd))
                        {
                            ShowIndicater();
                            var loginService = new LoginServices();
                            var changePwd = new ChangePwdRequestModel();
                            changePwd.Password = NewPwd;
                            changePwd.ConfirmPassword = ConfirmNewPwd;
                            changePwd.CurrentPassword = CurrentPwd;
                            // Ties the request to the signed-in user through the unique id from
                            // UserContext.
                            changePwd.UniqueId = UserContext.Instance.GetUeserDetail().uniqueId.ToString();
                            var response = await loginService.ChangePassword(changePwd);
                            // A rejected change shows the service's message and leaves the entries
                            // as they were typed.
                            if (!response.Status)
                            {
                                NotValid = true;
                                ErrorMessage = response.Message;
                            }
                            else
                            {
                                var successModel = new SuccessModel
                                {
                                    Alert = "Success",
                                    Message = "Your password has been changed successfully. Please change your password in every 120 days",
                                    ButtonText = "Login",
                                    hasBackButton = false
                                    
                                };
                                View.NavigateSucessView(successModel);
                            }
                            // Runs after both outcomes, so the indicator shown before the request
                            // is hidden either way.
                            HideIndicater();
                        }
                        else
                        MatchNotValid = !ConfirmNewPwd.Equals(NewPwd);

                    }
                    else
                        MatchErrorMessage = CurrentPwd.Equals(NewPwd);
                }
            }
        }

        public interface IChangePasswordView
        {
            void NavigateSucessView(SuccessModel successModel);
        }

    }
}
