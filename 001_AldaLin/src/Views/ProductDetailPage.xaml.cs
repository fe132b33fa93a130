/*
 * Shows product details through a view model from App.Locator, and registers itself as that view
 * model's view. On appearing, it clears the learn-more flag and loads the view unless the app has
 * just resumed. On disappearing, it cancels and replaces the shared cancellation token, then drops
 * its bindings, content and refresh subscription, except on Android when the page is left for
 * learn more.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using AldaLin.ViewModels;
using AldaLin.AppServices;
using AldaLin.Models;
using AldaLin.ViewModels.Base;
using AldaLin.Utility;
using System.Net.Http;

namespace AldaLin.Views
{
    public partial class ProductDetailPage : ContentPage, ProductDetailViewModel.IProductDetailView
    {
        ProductDetailViewModel productDetailViewModel;

        ProductsModel products;

        public ProductDetailPage()
        {
            InitializeComponent();
            productDetailViewModel = App.Locator.ProductDetail;
            BindingContext = productDetailViewModel;
            productDetailViewModel.Attach(this);
        }

        public void ShowAlertMessageAsync(string Msg)
        {
            // The alert task is not awaited, so the call returns before the user dismisses the
            // alert.
            DisplayAlert("Information", Msg, "Ok");
        }

        async protected override void OnAppearing()
        {
            base.OnAppearing();
            productDetailViewModel.LearnMoreNavigated = false;
            // After a resume, loading is skipped once and the flag is cleared, so the next
            // appearance loads again.
            if (!AldaLinApplicationContext.Instance.AppResumed)
            {
                // Any BaseViewModel sending "RefreshMainPage" reloads this view until
                // OnDisappearing unsubscribes.
                MessagingCenter.Subscribe<BaseViewModel>(this, "RefreshMainPage", async (sender) => { await productDetailViewModel.InitializeView(); });
                await productDetailViewModel.InitializeView();
            }
            else
                AldaLinApplicationContext.Instance.AppResumed = false;
        }

        protected override void OnDisappearing()
        {
            if (AldaLinApplicationContext.cts != null)
            {
                // Cancelling before replacing the token stops work still tied to the old one.
                AldaLinApplicationContext.cts.Cancel();
            }
            AldaLinApplicationContext.GenerateNewCancellationToken();

            if (Device.RuntimePlatform == Device.Android)
            {
                // When leaving for learn more on Android, the bindings and subscription stay, so
                // the page is intact on return.
                if(!productDetailViewModel.LearnMoreNavigated)
                {
                    BindingContext = null;
                    Content = null;
                    MessagingCenter.Unsubscribe<BaseViewModel>(this, "RefreshMainPage");
                }
            }
            else
            {
                BindingContext = null;
                Content = null;
                MessagingCenter.Unsubscribe<BaseViewModel>(this, "RefreshMainPage");
            }
            AldaLinApplicationContext.Instance.IsNavigatedtoPDP = false;
            base.OnDisappearing();
        }
    }
}
