/*
 * Runs an expert sign-in through a web page shown in the embedded browser, and watches its
 * navigations for a redirect carrying a session code. When that redirect comes, the code part is
 * sent to the login service, and the result decides where the app goes next. A missing or inactive
 * user goes to an access-denied page. A valid user has their details, token and expert flag stored
 * in the shared user context before the main menu replaces the app's root page. A null result
 * clears cookies and returns to the normal login view.
 */
using AldaLin.AppServices;
using AldaLin.DataLayer.Services;
using AldaLin.Interfaces;
using AldaLin.Models;
using AldaLin.Views.MasterDetailMenu;
using AldaLin.Views.Template;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginAsExpertPage : ContentPage
    {
        Uri uri;
        LoginServices loginServices = new LoginServices();
        public LoginAsExpertPage()
        {
            InitializeComponent();

            uri = new Uri("https://expert-portal.example/mlabce/", UriKind.RelativeOrAbsolute);
            browser.Source = new UrlWebViewSource { Url = uri.ToString() };
            browser.Navigated += Browser_Navigated;
            browser.Navigating += Browser_NavigatingAsync;
        }

        private async void Browser_NavigatingAsync(object sender, WebNavigatingEventArgs e)
        {
            loader.IsVisible = true;
            // The redirect is cancelled so the browser never loads the session page; the app takes
            // over from here.
            if (e.Url.Contains("session.html?code="))
            {
                e.Cancel = true;
                string[] urlParts = e.Url.Split(Convert.ToChar("?"));

                ExpertLoggedInUser tokenResult = await loginServices.GetTokenofExpert(urlParts[1]);
                if (tokenResult != null)
                {
                    browser.IsVisible = false;
                    if (tokenResult.UserId.Equals("unknown") || !tokenResult.Active)
                    {
                        UserContext.Instance.UpdateIsExpert(false);
                        await Navigation.PushAsync(new ExpertAccessDeniedPage());
                        // Removed after the push so going back from the denied page skips this
                        // login page.
                        Application.Current.MainPage.Navigation.RemovePage(this);
                    }
                    else
                    {
                        // Details, token and flag are all stored before the root page is swapped,
                        // so the new menu page starts with them in place.
                        UserContext.Instance.UpdateExpertUserDetail(tokenResult);
                        UserContext.Instance.UpdateToken(tokenResult.Token);
                        UserContext.Instance.UpdateIsExpert(true);
                        Application.Current.MainPage = new MasterDetail();
                    }
                }
                else
                {
                    browser.IsVisible = false;
                    // Cookies are cleared before returning to the login view, presumably so the
                    // next web sign-in starts without this session.
                    DependencyService.Get<IClearCookies>().Clear();
                    Application.Current.MainPage = new NavigationPage(new LoginView())
                    {
                        BarBackgroundColor = (Color)Application.Current.Resources["DarkBlue"],
                        BarTextColor = Color.White
                    };
                }
            }
        }

        private void Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {
            loader.IsVisible = false;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            AldaLinApplicationContext.Instance.AppResumed = false;
        }
    }
}
