using System;
using AldaLin.AppServices;
using AldaLin.Models;
using AldaLin.ViewModels;
using AldaLin.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views.Template
{
    /// <summary>
    /// The search bar a page shows over itself: the entry (the page view model's
    /// SearchEntryText), the recent searches and the first products found as the text is typed.
    /// Searching opens the product search page; a product found opens its detail page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchView : ContentView
    {
        /// <summary>
        /// The product search looks up the first three characters, so shorter text finds nothing.
        /// </summary>
        private const int MinSearchLength = 3;

        /// <summary>
        /// True while the page shows the search; showing it starts again from the recent
        /// searches.
        /// </summary>
        public static readonly BindableProperty ShowViewProperty =
            BindableProperty.Create(nameof(ShowView), typeof(bool), typeof(SearchView), false, propertyChanged: OnShowViewPropertyChanged);

        /// <summary>
        /// The hosting page's view model, which the search reads and writes.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create(nameof(ParentContext), typeof(object), typeof(SearchView), default(object));

        public SearchView()
        {
            InitializeComponent();
        }

        public bool ShowView
        {
            get => (bool)GetValue(ShowViewProperty);
            set => SetValue(ShowViewProperty, value);
        }

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }

        private BaseViewModel ViewModel => ParentContext as BaseViewModel;

        private static void OnShowViewPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (SearchView)bindable;
            if ((bool)newValue)
            {
                view.ShowRecentSearches();
                view.SearchEntry.Focus();
            }
            else
            {
                view.SearchEntry.Unfocus();
            }
        }

        private void ShowRecentSearches()
        {
            recentView.IsVisible = true;
            resultView.IsVisible = false;
        }

        private void SearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            string text = e.NewTextValue;
            crossImg.IsVisible = !string.IsNullOrEmpty(text);
            if (string.IsNullOrWhiteSpace(text) || text.Trim().Length < MinSearchLength)
            {
                ShowRecentSearches();
            }
            else if (ViewModel != null)
            {
                recentView.IsVisible = false;
                resultView.IsVisible = true;
                ViewModel.GetSelctedSearchProductAsync(text.Trim());
            }
        }

        private void SearchEntry_Completed(object sender, EventArgs e)
        {
            Search(SearchEntry.Text);
        }

        private void Search_Tapped(object sender, EventArgs e)
        {
            Search(SearchEntry.Text);
        }

        private void Clear_Tapped(object sender, EventArgs e)
        {
            SearchEntry.Text = string.Empty;
        }

        private void RecentSearch_Tapped(object sender, EventArgs e)
        {
            var recentSearch = (RecentSearchModel)((View)sender).BindingContext;
            Search(recentSearch.searchName);
        }

        private async void Product_Tapped(object sender, EventArgs e)
        {
            // The flag is cleared by the detail page, so further taps wait until it is closed.
            if (!AldaLinApplicationContext.Instance.IsNavigatedtoPDP)
            {
                AldaLinApplicationContext.Instance.IsNavigatedtoPDP = true;
                var product = (ProductsModel)((View)sender).BindingContext;
                AldaLinApplicationContext.Instance.UpdateProductDetails(product);
                HideSearch();
                await Navigation.PushAsync(new ProductDetailPage());
            }
        }

        /// <summary>
        /// Shows the products found for the text on the product search page: the page itself
        /// loads them again, any other page opens it.
        /// </summary>
        private void Search(string text)
        {
            if (string.IsNullOrWhiteSpace(text) || text.Trim().Length < MinSearchLength)
            {
                return;
            }
            AldaLinApplicationContext.Instance.CurrentProductSearchvalue = text.Trim();
            HideSearch();

            if (ParentContext is ProductSearchViewModel productSearchViewModel)
            {
                productSearchViewModel.InitializeViewAsync();
            }
            else if (ParentContext is HomePageViewModel homePageViewModel)
            {
                homePageViewModel.NavigateProductSearch();
            }
            else if (ParentContext is ProductsViewModel productsViewModel)
            {
                productsViewModel.NavigateProductSearch();
            }
            else if (ParentContext is ExpertFinderViewModel expertFinderViewModel)
            {
                expertFinderViewModel.NavigateProductSearch();
            }
            else if (ParentContext is MyVisitsViewModel myVisitsViewModel)
            {
                myVisitsViewModel.NavigateProductSearch();
            }
        }

        /// <summary>
        /// Closes the search and brings the page's navigation bar back.
        /// </summary>
        private void HideSearch()
        {
            if (ParentContext is ProductSearchViewModel productSearchViewModel)
            {
                productSearchViewModel.OnClickBackSearchButton();
            }
            else if (ParentContext is HomePageViewModel homePageViewModel)
            {
                homePageViewModel.OnClickBackSearchButton();
            }
            else if (ParentContext is ProductsViewModel productsViewModel)
            {
                productsViewModel.OnClickBackSearchButton();
            }
            else if (ParentContext is ExpertFinderViewModel expertFinderViewModel)
            {
                expertFinderViewModel.OnClickBackSearchButton();
            }
            else if (ParentContext is MyVisitsViewModel myVisitsViewModel)
            {
                myVisitsViewModel.OnClickBackSearchButton();
            }
        }
    }
}
