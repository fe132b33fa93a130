/*
 * Code-behind for a visits page: it binds to a view model taken from App.Locator and attaches
 * itself to that model as its IMyVisitsView. Each time the page appears, it reloads the model's
 * data, unless the app has just resumed. A "RefreshMainPage" message from any BaseViewModel
 * triggers the same reload.
 */
using System;
using System.Threading.Tasks;
using AldaLin.AppServices;
using AldaLin.Utility;
using AldaLin.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views
{
    public partial class MyVisitsPage : ContentPage, MyVisitsViewModel.IMyVisitsView
    {
        
        MyVisitsViewModel VisitsViewModel;

        public MyVisitsPage()
        {
            InitializeComponent();
            VisitsViewModel = App.Locator.MyVisits;
            
            BindingContext = VisitsViewModel;
            // Registers this page with the view model so the model can call back into it through
            // the IMyVisitsView interface.
            VisitsViewModel.Attach(this);


            // Each collection and list is requested at the full screen height.
            pastCollection.HeightRequest = App.ScreenHeight;
            upcomingCollection.HeightRequest = App.ScreenHeight;
            pastList.HeightRequest = App.ScreenHeight;
            upcomingList.HeightRequest = App.ScreenHeight;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!AldaLinApplicationContext.Instance.AppResumed)
            {
                MessagingCenter.Subscribe<ViewModels.Base.BaseViewModel>(this, "RefreshMainPage", async (sender) => { await InitializeView(); });
                await InitializeView();
            }
            else
            {
                // A resume skips the reload, and clearing the flag makes the next appearance
                // reload again.
                AldaLinApplicationContext.Instance.AppResumed = false;
            }
        }

        async Task InitializeView()
        {
            // The indicator stays visible until the awaited initialization and the recent-search
            // load have both finished.
            VisitsViewModel.ShowIndicater();
            await VisitsViewModel.InitializeView();
            VisitsViewModel.LoadRecentSearch();
            VisitsViewModel.HideIndicater();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public void ShowNavigationBar()
        {
            NavigationPage.SetHasNavigationBar(this,true);
            
        }

        public void HideNavigationBar()
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private void Scan_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ScanPage());
        }
        
        public async void NavigateProductSearch()
        {
            await Navigation.PushAsync(new ProductSearchView());
        }

        
    }
}
