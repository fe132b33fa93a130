/*
 * Handles email-and-password sign-in. LoginCommand sends the credentials through LoginServices. On
 * success it stores the returned user detail and token in UserContext and asks the ILoginView to
 * open the master page. On failure it sets ErrorMessage and NotValid and asks the view to show the
 * error. The view must be attached before either command runs.
 */
using AldaLin.AppServices;
using AldaLin.DataLayer.ServiceModel;
using AldaLin.DataLayer.Services;
using AldaLin.Models;
using AldaLin.ViewModels.Base;
using Newtonsoft.Json;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace AldaLin.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        LoginServices loginServices;
        ILoginView View;

        string userEmail;
        string password;
        bool notValid;
        string errorMessage;

        public void Attach(ILoginView view)
        {
            View = view;
        }

        public string UserEmail
        {
            get { return userEmail; }
            set
            {
                userEmail = value;
                RaisePropertyChanged(nameof(UserEmail));
            }
        }
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                RaisePropertyChanged(nameof(Password));
            }
        }
        /// <summary>
        /// True after a failed login and false after a successful one.
        /// </summary>
        public bool NotValid
        {
            get { return notValid; }
            set
            {
                notValid = value;
                RaisePropertyChanged(nameof(NotValid));
            }
        }
        public string ErrorMessage
        {
            get { return errorMessage; }
            set
            {
                errorMessage = value;
                RaisePropertyChanged(nameof(ErrorMessage));
            }
        }
        public ICommand LoginCommand { get; set; }
        public ICommand forgotPasswordCommand { get; set; }

        public LoginViewModel()
        {
            LoginCommand = new Command(OnclickLoginAsync);
            forgotPasswordCommand = new Command(OnclickForgotPassword);
        }
        void OnclickForgotPassword()
        {
            View.NavigateForgotPassword();
        }

        /// <summary>
        /// Acts only when the parameter is a Button whose background equals the LightGreen
        /// resource. Any other colour, or a null parameter, does nothing.
        /// </summary>
        async void OnclickLoginAsync(object obj)
        {
            var LoginButton = ((Button)obj);

            if (LoginButton != null && LoginButton.BackgroundColor.Equals(Xamarin.Forms.Application.Current.Resources["LightGreen"]))
            {
                ShowIndicater();
                UserLoginRequest login = new UserLoginRequest();
                loginServices = new LoginServices();
                login.emailId = UserEmail;
                login.password = Password;

                ResponseModel response = await loginServices.GetLoginUserAsync(login);

                if (response != null && response.Status)
                {
                    // Data is serialized back to JSON and then deserialized into UserDetail, which
                    // turns the loosely typed payload into the model.
                    var responseJson = JsonConvert.SerializeObject(response.Data);

                    UserDetail deserialized = ExtractJSON<Models.UserDetail>(responseJson);

                    // The detail is stored first, and then its Token is saved separately through
                    // UpdateToken.
                    UserContext.Instance.UpdateUserDetail(deserialized);

                    UserContext.Instance.UpdateToken(deserialized.Token);
                    NotValid = false;
                    View.NavigationToMaster();
                }
                else
                {
                    // A null response means no usable reply, so a fixed message is shown.
                    // Otherwise the server's Message is used.
                    if (response != null)
                    {
                        ErrorMessage = response.Message;
                    }
                    else
                    {
                        ErrorMessage = "Internal Server Error";
                    }
                    NotValid = true;
                    View.Errorvalidation();
                }
                // Reached after both branches, so the indicator shown above is hidden.
                HideIndicater();
            }
        }
        /// <summary>
        /// A thin generic wrapper over Json.NET deserialization.
        /// </summary>
        protected B ExtractJSON<B>(string responseData)
        {
            return JsonConvert.DeserializeObject<B>(responseData);
        }
        public interface ILoginView
        {
            void NavigationToMaster();
            void Errorvalidation();
            void NavigateForgotPassword();
        }
    }
}
