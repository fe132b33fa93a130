/*
 * Code-behind for the home screen. The constructor takes the home view model from the locator,
 * binds it, and attaches the page so the view model can call back for navigation and navigation
 * bar visibility. Each time the page appears, unless the app has just resumed, it sets up
 * cancellation and notifications and loads recent visits and searches behind the busy indicator.
 * It also subscribes to a refresh message that reruns that load. Tap handlers push other pages,
 * and the two card taps act only when the cards are fully opaque.
 */
using AldaLin.AppServices;
using AldaLin.Interfaces;
using AldaLin.Models;
using AldaLin.ViewModels;
using AldaLin.ViewModels.Base;
using AldaLin.Views.Template;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage, HomePageViewModel.IHomePageView
    {
        private HomePageViewModel homePageViewModel;

        public HomePage()
        {
            InitializeComponent();
            homePageViewModel = App.Locator.Home;
            this.BindingContext = homePageViewModel;
            // Attach registers this page as the view model's IHomePageView, which is how
            // NavigateProductSearch and NavigateToProductDetailView get called.
            homePageViewModel.Attach(this);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // After a resume the reload is skipped once and the flag is cleared, so the next
            // appearance reloads normally.
            if (!AldaLinApplicationContext.Instance.AppResumed)
            {
                // Initialize Cancellation Tokens
                AldaLinApplicationContext.GenerateNewCancellationToken();
                AldaLinApplicationContext.notificationManager = DependencyService.Get<INotificationManager>();
                AldaLinApplicationContext.notificationManager.Initialize();

                homePageViewModel.ShowIndicater();
                homePageViewModel.ExpertTile = UserContext.Instance.GetIsExpert();

                // Unsubscribing first leaves at most one handler for this page. Without it, each
                // appearance would add another handler and one refresh message would reload
                // several times.
                MessagingCenter.Unsubscribe<BaseViewModel>(this, "RefreshMainPage");
                MessagingCenter.Subscribe<BaseViewModel>(this, "RefreshMainPage", async sender =>
                {
                    await InitializeView();
                });

                await InitializeView();

                homePageViewModel.HideIndicater();
            }
            else
            {
                AldaLinApplicationContext.Instance.AppResumed = false;
            }
        }

        private async Task InitializeView()
        {
            // Recent visits are awaited before recent searches are loaded, so the two loads never
            // overlap.
            await homePageViewModel.GetRecentVisitData();
            homePageViewModel.LoadRecentSearch();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        void MyVisit_Tapped(System.Object sender, System.EventArgs e)
        {
            // The exact comparison means any CardOpacity other than 1, for example while cards are
            // dimmed, ignores the tap.
            if (homePageViewModel.CardOpacity == 1)
            {
                Navigation.PushAsync(new MyVisitsPage());
            }
        }

        void Product_Tapped(System.Object sender, System.EventArgs e)
        {
            if (homePageViewModel.CardOpacity == 1)
            {
                Navigation.PushAsync(new ProductsView());
            }
        }

        public void ShowNavigationBar()
        {
            NavigationPage.SetHasNavigationBar(this, true);
        }

        public void HideNavigationBar()
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }

        void WelcomeContinue_Clicked(System.Object sender, System.EventArgs e)
        {
            homePageViewModel.WelcomePopUp = false;
        }

        void Scan_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new ScanPage());
        }      

        void RecommendedTapped_Tapped(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new  ProductDetailPage());
        }
        /// <summary>
        /// Reached from the view model through the view interface rather than from a XAML event.
        /// </summary>
        public async void NavigateProductSearch()
        {
            await Navigation.PushAsync(new ProductSearchView());
        }

        void EntityProductRecognizer_Tapped(object sender, EventArgs args)
        {
            // The flag blocks repeated taps from starting a second product navigation. This page
            // sets it but never clears it.
            if (!AldaLinApplicationContext.Instance.IsNavigatedtoPDP)
            {
                AldaLinApplicationContext.Instance.IsNavigatedtoPDP = true;
                homePageViewModel.ShowIndicater();
                // The sender must be a ContentView bound to a PEntityModel. Its product and
                // favourite and POI flags are copied into a new ProductsModel for SelectedProduct.
                PEntityModel entityProduct = (PEntityModel)((ContentView)sender).BindingContext;
                ProductsModel product = new ProductsModel()
                {
                    product = entityProduct.PEntity.product,
                    isFav = entityProduct.IsFav,
                    isPoi = entityProduct.IsPoi
                };
                homePageViewModel.SelectedProduct(product);
                homePageViewModel.HideIndicater();
            }
        }

        public void NavigateToProductDetailView()
        {
            Navigation.PushAsync(new ProductDetailPage());
        }

        void Expert_Tapped(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new ExpertFinderView());
        }
    }
}
