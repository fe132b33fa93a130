/*
 * Chooses the app's first page based on whether a user or expert detail is stored, after loading
 * the default theme resources. If either is found, the master-detail shell opens; otherwise a
 * navigation stack starts at the landing view. On resume it resets shared flags on the application
 * context.
 */
using AldaLin.AppServices;
using AldaLin.Models;
using AldaLin.Styles;
using AldaLin.Views;
using AldaLin.Views.MasterDetailMenu;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        static ViewModelLocator _locator;
        public static int ScreenHeight { get; set; }
        public static int ScreenWidth { get; set; }
        public static ViewModelLocator Locator
        {
            get
            {
                // Created lazily on first access and then reused; access is not synchronized.
                return _locator ?? (_locator = new ViewModelLocator());
            }
        }
        public App()
        {
            InitializeComponent();
            InitApp();
        }

        void InitApp()
        {
            // Must run before the landing branch, which reads "DarkBlue" from these resources.
            Resources = new DefaultTheme().Resources;
            var user = UserContext.Instance.GetUeserDetail();
            var expert = UserContext.Instance.GetExpertUeserDetail();
            if (user != null || expert != null)
            {
                MainPage = new MasterDetail();
                return;
            }
            else
            {
                MainPage = new NavigationPage(new LandingView())
                {
                    BarBackgroundColor = (Color)Application.Current.Resources["DarkBlue"],
                    BarTextColor = Color.White
                };
                return;
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                // Only Android sets this flag, while the popup flag below is cleared on every
                // platform.
                AldaLinApplicationContext.Instance.AppResumed = true;
            }
            AldaLinApplicationContext.Instance.serviceAlertPopup = false;
        }
    }
}
