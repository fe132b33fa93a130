/*
 * Code-behind for the product search page: it takes its view model from App.Locator, makes it the
 * binding context and registers itself through Attach, so the view model can call back to toggle
 * the navigation bar, scroll to the top or open a product detail page. OnAppearing reloads the
 * search view and recent searches unless the app has just resumed, and it listens for
 * RefreshMainPage to repeat that reload. Scroll handlers set IsScrolled at an 80-unit offset. Tap
 * handlers pass filter removal and product selection to the view model.
 */
using AldaLin.AppServices;
using AldaLin.Models;
using AldaLin.ViewModels;
using AldaLin.ViewModels.Base;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductSearchView : ContentPage, ProductSearchViewModel.IProductSearchView
    {
        /// <summary>
        /// Set once in the constructor; lifecycle methods and handlers use the same instance the
        /// bindings use.
        /// </summary>
        private ProductSearchViewModel productSearchViewModel;
        public ProductSearchView()
        {
            InitializeComponent();
            productSearchViewModel = App.Locator.ProductSearch;
            BindingContext = productSearchViewModel;
            // Attach gives the view model this page as IProductSearchView, which is how it reaches
            // the navigation and scroll methods below.
            productSearchViewModel.Attach(this);
            productListView.HeightRequest = App.ScreenHeight;
            ProductsCollection.HeightRequest = App.ScreenHeight;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // After a resume the reload is skipped and the flag is cleared, so the next appearance
            // reloads as normal.
            if (!AldaLinApplicationContext.Instance.AppResumed)
            {
                // OnAppearing runs on every visit, so unsubscribing first keeps a single
                // RefreshMainPage handler. Without it, each visit would add another handler and
                // one message would reload the view several times.
                MessagingCenter.Unsubscribe<BaseViewModel>(this, "RefreshMainPage");
                MessagingCenter.Subscribe<BaseViewModel>(this, "RefreshMainPage", (sender) =>
                {
                    InitializeView();
                });
                // Clearing the selection lets the same product be tapped again after coming back.
                productListView.SelectedItem = null;
                InitializeView();
            }
            else
            {
                AldaLinApplicationContext.Instance.AppResumed = false;
            }
            productListView.HeightRequest = App.ScreenHeight;
            ProductsCollection.HeightRequest = App.ScreenHeight;
        }
        private void InitializeView()
        {
            // While ShowFilterSelectedItem is true, nothing is reset or reloaded.
            if (!productSearchViewModel.ShowFilterSelectedItem)
            {
                productSearchViewModel.ShowSortBy = false;
                // InitializeViewAsync is not awaited, so LoadRecentSearch starts without waiting
                // for it.
                productSearchViewModel.InitializeViewAsync();
                productSearchViewModel.LoadRecentSearch();
            }

        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This runs whenever the page disappears, including when the scan or detail pages are
            // pushed over it.
            productSearchViewModel.OnClickBackSearchButton();
        }
        void Scan_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new ScanPage());
        }
        public void ShowNavigationBar()
        {
            NavigationPage.SetHasNavigationBar(this, true);
        }
        public void HideNavigationBar()
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }
        private void ScrollProducts_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
            // Offsets below 80 count as the top. For example, 79.5 clears IsScrolled and 80 sets
            // it.
            double threshold = 80;
            if (e.VerticalOffset < threshold)
            {
                productSearchViewModel.IsScrolled = false;
            }
            else
            {
                productSearchViewModel.IsScrolled = true;
            }
        }

        private void ScrollProducts_ScrolledInTab(object sender, ItemsViewScrolledEventArgs e)
        {
            double threshold = 80;
            if (e.VerticalOffset < threshold)
            {
                productSearchViewModel.IsScrolled = false;
            }
            else
            {
                productSearchViewModel.IsScrolled = true;
            }
        }

        private void TapGestureRecognizer_scrolluparrow(object sender, EventArgs e)
        {
            // Phones scroll productListView to its first item, while other idioms scroll
            // ProductsCollection to index 0. In both cases IsScrolled is cleared at once rather
            // than waiting for a scroll event.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                productListView.ScrollTo(((ObservableCollection<ProductsModel>)productListView.ItemsSource)[0], position: ScrollToPosition.Start, animate: true);
                productSearchViewModel.IsScrolled = false;
            }
            else
            {
                ProductsCollection.ScrollTo(0, position: ScrollToPosition.MakeVisible, animate: true);
                productSearchViewModel.IsScrolled = false;
            }
        }

        public async void RemoveFilterTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            productSearchViewModel.ShowIndicater();
            // The short delays yield to the UI thread so the indicator can render before the
            // filter is removed and before it is hidden.
            await Task.Delay(10);
            // The tapped filter arrives as the gesture's parameter.
            var param = ((TappedEventArgs)e).Parameter;
            productSearchViewModel.RemoveSelectedFilter(param);
            await Task.Delay(10);
            productSearchViewModel.HideIndicater();
        }
        public void NavigateToProductDetailView()
        {
            Navigation.PushAsync(new ProductDetailPage());
        }
        private void ProductRecognizer_Tapped(object sender, EventArgs args)
        {
            // This flag stops repeated taps from pushing more detail pages; taps do nothing until
            // it is reset to false.
            if (!AldaLinApplicationContext.Instance.IsNavigatedtoPDP)
            {
                AldaLinApplicationContext.Instance.IsNavigatedtoPDP = true;
                productSearchViewModel.IsBusy = true;
                productSearchViewModel.ShowIndicater();
                // The product comes from the tapped ContentView's BindingContext, so the gesture
                // must sit on a view bound to a ProductsModel.
                var categoryProduct = (ProductsModel)((ContentView)sender).BindingContext;
                productSearchViewModel.SelectedProduct(categoryProduct);
                productSearchViewModel.HideIndicater();
            }
        }

        public void ProductscrollUp()
        {
            if (Device.Idiom == TargetIdiom.Phone)
            {
                // The count check skips scrolling when the list is empty, and IsScrolled is
                // cleared either way.
                if (((ObservableCollection<ProductsModel>)productListView.ItemsSource).Count > 0)
                    productListView.ScrollTo(((ObservableCollection<ProductsModel>)productListView.ItemsSource)[0], position: ScrollToPosition.Start, animate: true);
                productSearchViewModel.IsScrolled = false;
            }
            else
            {
                ProductsCollection.ScrollTo(0, position: ScrollToPosition.MakeVisible, animate: true);
                productSearchViewModel.IsScrolled = false;
            }
        }
    }
}
