/*
 * Code-behind for a product browsing page with several sections: all products, recommended
 * products, points of interest and favourites. Phones use the list-style controls and other idioms
 * use the Collection controls. The constructor sets item templates and binds the page to the
 * shared ProductsViewModel, which gets this page back through Attach. OnAppearing reads flags on
 * AldaLinApplicationContext.Instance to choose a full reload, a refresh of one section, or no
 * reload. The scroll handlers set IsScrolled, which the scroll-up tap handler clears. The tap
 * handlers store the chosen product in the application context, mark the return path and push
 * ProductDetailPage.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using AldaLin.Models;
using AldaLin.AppServices;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Newtonsoft.Json;
using System.Threading.Tasks;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;
using AldaLin.ViewModels;
using AldaLin.Views.Template;
using FFImageLoading.Forms;
using AldaLin.ViewModels.Base;

namespace AldaLin.Views
{
    public partial class ProductsView : ContentPage, ProductsViewModel.IProductsView {
        /// <summary>
        /// Set in the constructor from App.Locator and used as the BindingContext; Attach gives it
        /// this page as its IProductsView so it can call the public navigation and scroll methods
        /// below.
        /// </summary>
        private ProductsViewModel productsViewModel;
        public ProductsView(){
            InitializeComponent();           
            // Both families of controls get templates here, because the scroll code later uses the
            // list controls on phones and the Collection controls on other idioms.
            productListView.ItemTemplate = CreateProductItemTemplate();
            ProductsCollection.ItemTemplate = CreateProductGridItemTemplate();
            favouritesListView.ItemTemplate = new DataTemplate(LoadDataTemplate);
            FavouritesCollection.ItemTemplate = new DataTemplate(LoadDataTemplateFlex);
            BindableLayout.SetItemTemplate(filterRibbon, CreateFilterItemTemplate());
            // Effect.Resolve is called once per control, so each of the three lists gets its own
            // effect object.
            RecommendedproductListView.Effects.Add(Effect.Resolve("AldaLin.ListViewHighlightEffect"));
            interestListView.Effects.Add(Effect.Resolve("AldaLin.ListViewHighlightEffect"));
            favouritesListView.Effects.Add(Effect.Resolve("AldaLin.ListViewHighlightEffect"));
            productsViewModel = App.Locator.Products;
            BindingContext = productsViewModel;
            // Attach runs after BindingContext is set, so the view model is already bound when it
            // first gets the page reference.
            productsViewModel.Attach(this);       
            // Every list and collection is sized to the full screen height; OnAppearing re-applies
            // this to the four Collection controls but not to productListView.
            productListView.HeightRequest = App.ScreenHeight;
            ProductsCollection.HeightRequest = App.ScreenHeight;
            RecommendedCollection.HeightRequest = App.ScreenHeight;
            InterestedCollection.HeightRequest = App.ScreenHeight;           
            FavouritesCollection.HeightRequest = App.ScreenHeight;
        }

        protected override async void OnAppearing(){
            base.OnAppearing();          
            // Three cases: after an app resume nothing is reloaded and the flag is only cleared;
            // on a normal appearance the page subscribes to refresh messages and fully
            // initializes; after returning from the detail page only the section on screen is
            // refreshed.
            if (!AldaLinApplicationContext.Instance.AppResumed) {
                if (!AldaLinApplicationContext.Instance.hasNavigatedBackFromPDP) {
                    // Unsubscribing first keeps a single handler registered across repeated
                    // appearances; without it each "RefreshMainPage" message would run
                    // InitializeView once per earlier appearance.
                    MessagingCenter.Unsubscribe<BaseViewModel>(this, "RefreshMainPage");
                    MessagingCenter.Subscribe<BaseViewModel>(this, "RefreshMainPage", async sender => {
                        await InitializeView();
                    });
                    await InitializeView();
                } else {
                    // Points of interest is checked before favourites, so if both flags are true
                    // only OnClickPointOfInterest runs.
                    if (productsViewModel.ShowPointOfInterest) {
                        await productsViewModel.OnClickPointOfInterest();
                    }
                    else if (productsViewModel.ShowFavourites) {
                        await productsViewModel.OnClickFavourites();
                    }
                    else {
                        await InitializeView();
                    }
                    // The tap handlers set this flag just before pushing ProductDetailPage, and
                    // clearing it here means only the first appearance after that push takes this
                    // branch.
                    AldaLinApplicationContext.Instance.hasNavigatedBackFromPDP = false;
                }
            } else {
                AldaLinApplicationContext.Instance.AppResumed = false;
            }
            ProductsCollection.HeightRequest = App.ScreenHeight;
            RecommendedCollection.HeightRequest = App.ScreenHeight;
            InterestedCollection.HeightRequest = App.ScreenHeight;
            FavouritesCollection.HeightRequest = App.ScreenHeight;
        }

        /// <summary>
        /// While a filter selection is shown (ShowFilterSelectedItem true) nothing happens and the
        /// current lists stay as they are; otherwise sort-by is hidden, the view model initializes,
        /// and recent searches load only after that await completes.
        /// </summary>
        private async Task InitializeView() {
            if (!productsViewModel.ShowFilterSelectedItem) {
                productsViewModel.ShowSortBy = false;
                await productsViewModel.InitializeView();
                productsViewModel.LoadRecentSearch();
            }
        }

        public void NavigateToProductDetailView(){
            Navigation.PushAsync(new ProductDetailPage());
        }
        public void ShowNavigationBar(){
            NavigationPage.SetHasNavigationBar(this, true);
        }
        public void HideNavigationBar(){
            NavigationPage.SetHasNavigationBar(this, false);
        }
        private void Scan_Clicked(object sender, EventArgs e){
            Navigation.PushAsync(new ScanPage());
        }
        public async void NavigateProductSearch(){
            await Navigation.PushAsync(new ProductSearchView());
        }
        /// <summary>
        /// The short awaited delays return control to the UI loop between showing the indicator,
        /// removing the filter and hiding it; the cast assumes the event comes from a tap gesture
        /// and passes its CommandParameter on unchanged.
        /// </summary>
        public async void RemoveFilterTapGestureRecognizer_Tapped(object sender, EventArgs e) {
            productsViewModel.ShowIndicater();
            await Task.Delay(10);
            var param = ((TappedEventArgs)e).Parameter;
            await productsViewModel.RemoveSelectedFilterAsync(param);
            await Task.Delay(10);
            productsViewModel.HideIndicater();
        }

        protected override void OnDisappearing(){
            base.OnDisappearing();
        }
        public void ProductscrollUp() {
            Task.Delay(10);           
            // On phones, productListView scrolls to its first item only when its source has any
            // items; on other idioms ProductsCollection scrolls to index 0 with group index -1. In
            // both cases IsScrolled is cleared.
            if (Device.Idiom == TargetIdiom.Phone) {
                if (productListView.ItemsSource.Cast<ProductsModel>().Any())
                    productListView.ScrollTo(productListView.ItemsSource.Cast<ProductsModel>().ToList()[0], -1, ScrollToPosition.MakeVisible, true);
                productsViewModel.IsScrolled = false;
            } else {
                ProductsCollection.ScrollTo(0, -1, position: ScrollToPosition.MakeVisible, animate: true);
                productsViewModel.IsScrolled = false;
            }
        }

        private void TapGestureRecognizer_scrolluparrow(object sender, EventArgs e){
            // Branch order sets priority: favourites, then points of interest, then plain products
            // when recommendations are off, then recommended. Exactly one section scrolls to its
            // top, and IsScrolled is cleared.
            if (Device.Idiom == TargetIdiom.Phone){
                if (productsViewModel.ShowFavourites) {
                    // Phone lists scroll to the first object in their ItemsSource, cast to the
                    // item type each list holds.
                    favouritesListView.ScrollTo(favouritesListView.ItemsSource.Cast<PEntityModel>().ToList()[0], ScrollToPosition.Start, true);
                    productsViewModel.IsScrolled = false;
                } else if (productsViewModel.ShowPointOfInterest) {
                    interestListView.ScrollTo(interestListView.ItemsSource.Cast<PEntityModel>().ToList()[0], ScrollToPosition.Start, true);
                    productsViewModel.IsScrolled = false;
                } else if (!productsViewModel.ShowRecommenedProducts) {
                    productListView.ScrollTo(productListView.ItemsSource.Cast<ProductsModel>().ToList()[0], -1, ScrollToPosition.Start, true);
                    productsViewModel.IsScrolled = false;
                } else if (productsViewModel.ShowRecommenedProducts) {
                    RecommendedproductListView.ScrollTo(RecommendedproductListView.ItemsSource.Cast<PEntityModel>().ToList()[0], ScrollToPosition.Start, true);
                    productsViewModel.IsScrolled = false;
                }
            } else {
                
                if (productsViewModel.ShowFavourites) {
                    // Collection controls scroll by index (item 0, group -1), so they need no item
                    // object.
                    FavouritesCollection.ScrollTo(0, -1, position: ScrollToPosition.MakeVisible, animate: true);
                    productsViewModel.IsScrolled = false;
                }
                else if (productsViewModel.ShowPointOfInterest) {
                    InterestedCollection.ScrollTo(0, -1, position: ScrollToPosition.MakeVisible, animate: true);
                    productsViewModel.IsScrolled = false;
                }
                else if (!productsViewModel.ShowRecommenedProducts) {
                    ProductsCollection.ScrollTo(0, -1, position: ScrollToPosition.MakeVisible, animate: true);
                    productsViewModel.IsScrolled = false;
                }
                else if (productsViewModel.ShowRecommenedProducts) {
                    RecommendedCollection.ScrollTo(0, -1, position: ScrollToPosition.MakeVisible, animate: true);
                    productsViewModel.IsScrolled = false;
                }
            }
        }

        //For Tablet
        private void ScrollRecommenedProducts_ScrolledInTab(object sender, ItemsViewScrolledEventArgs e) {
            // Tablet rule: IsScrolled is true once the vertical offset reaches 80, for example 79
            // gives false and 80 gives true. It is forced false when recommended products are not
            // shown, and both ShowRecommenedProducts and ShowProducts must be true.
            double _minScrollOffset = 80;
            if (productsViewModel.ShowRecommenedProducts && productsViewModel.ShowProducts) {
                if (e.VerticalOffset < _minScrollOffset) {
                    productsViewModel.IsScrolled = false;
                } else {
                    productsViewModel.IsScrolled = true;
                }
            } else {
                productsViewModel.IsScrolled = false;
            }
        }
        private void ScrollProducts_ScrolledInTab(object sender, ItemsViewScrolledEventArgs e) {
            // Same 80 threshold as above, gated only on ShowProducts.
            double _minScrollOffset = 80;
            if (productsViewModel.ShowProducts) {
                if (e.VerticalOffset < _minScrollOffset) {
                    productsViewModel.IsScrolled = false;
                } else {
                    productsViewModel.IsScrolled = true;
                }
            } else {
                productsViewModel.IsScrolled = false;
            }
        }
        private void ScrollInterestedProducts_ScrolledInTab(object sender, ItemsViewScrolledEventArgs e) {
            // Same 80 threshold, gated on ShowPointOfInterest.
            double _minScrollOffset = 80;
            if (productsViewModel.ShowPointOfInterest) {
                if (e.VerticalOffset < _minScrollOffset) {
                    productsViewModel.IsScrolled = false;
                } else {
                    productsViewModel.IsScrolled = true;
                }
            } else {
                productsViewModel.IsScrolled = false;
            }
        }
        private void ScrollFavouritesProducts_ScrolledInTab(object sender, ItemsViewScrolledEventArgs e) {
            // Same 80 threshold, gated on ShowFavourites.
            double _minScrollOffset = 80;
            if (productsViewModel.ShowFavourites) {
                if (e.VerticalOffset < _minScrollOffset) {
                    productsViewModel.IsScrolled = false;
                } else {
                    productsViewModel.IsScrolled = true;
                }
            } else {
                productsViewModel.IsScrolled = false;
            }
        }


        //Add arrow for favourites and interested products
        private void ScrollFavouritesProducts_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e) {
            // Phone lists report no content height here, so it is estimated as 150 per item. With
            // 10 favourites the estimate is 1500; with a list height of 700, 1500 > 850 gives
            // true. With 5 items, 750 is not above 850, so the result is false. Offsets of 5 or
            // less always give false.
            double _minScrollOffset = 150;
            if (productsViewModel.ShowFavourites) {
                if (e.ScrollY > 5) {
                    int count = productsViewModel.FavouritesProductsList.Count;
                    double heightVal = (_minScrollOffset) * count;
                    productsViewModel.IsScrolled = heightVal > favouritesListView.Height + _minScrollOffset;
                } else {
                    productsViewModel.IsScrolled = false;
                }
            } else {
                productsViewModel.IsScrolled = false;
            }
        }
        private void ScrollInterestedProducts_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e) {
            // Same 150-per-item estimate as the favourites handler, using InterestedProductsList
            // and interestListView.
            double _minScrollOffset = 150;
            if (productsViewModel.ShowPointOfInterest) {
                if (e.ScrollY > 5) {
                    int count = productsViewModel.InterestedProductsList.Count;
                    double heightVal = (_minScrollOffset) * count;
                    productsViewModel.IsScrolled = heightVal > interestListView.Height + _minScrollOffset;
                } else {
                    productsViewModel.IsScrolled = false;
                }
            } else {
                productsViewModel.IsScrolled = false;
            }
        }

        private void ScrollRecommenedProducts_Scrolled(object sender, Xamarin.Forms.ScrolledEventArgs e) {
            // Same estimate using RecommendedproductsList; it also requires both
            // ShowRecommenedProducts and ShowProducts, like the tablet version.
            double _minScrollOffset = 150;
            if (productsViewModel.ShowRecommenedProducts && productsViewModel.ShowProducts) {
                if (e.ScrollY > 5) {
                    int count = productsViewModel.RecommendedproductsList.Count;
                    double heightVal = (_minScrollOffset) * count;
                    productsViewModel.IsScrolled = heightVal > RecommendedproductListView.Height + _minScrollOffset;
                } else {
                    productsViewModel.IsScrolled = false;
                }
            } else {
                productsViewModel.IsScrolled = false;
            }
        }

        private void ScrollProducts_Scrolled(object sender, ItemsViewScrolledEventArgs e) {
            // Unlike the other phone handlers, this one uses the Collection-style offset with the
            // 80 threshold instead of an item-count estimate.
            double _minScrollOffset = 80;
            if (productsViewModel.ShowProducts) {
                if (e.VerticalOffset < _minScrollOffset) {
                    productsViewModel.IsScrolled = false;
                } else {
                    productsViewModel.IsScrolled = true;
                }
            } else {
                productsViewModel.IsScrolled = false;
            }
        }
        private async void Switch_Toggled(object sender, ToggledEventArgs e) {
            // Turning the switch on hides the filter-selection display before recommended products
            // load. Turning it off shows that display again only when FilterTypeList is non-null
            // and has at least one entry, then reloads the product list.
            if (e.Value) {
                productsViewModel.ShowFilterSelectedItem = false;
                productsViewModel.ShowRecommenedProducts = true;
                await productsViewModel.GetRecommendedProductAsync();
            } else {
                productsViewModel.ShowRecommenedProducts = false;
                if (productsViewModel.FilterTypeList != null && productsViewModel.FilterTypeList.Count != 0)
                {
                    productsViewModel.ShowFilterSelectedItem = true;
                }
                await productsViewModel.OnClickProducts();              
            }
            // Runs after either branch has finished loading, so the arrow state and the sort and
            // filter buttons reflect the newly shown section.
            productsViewModel.IsScrolled = false;
            productsViewModel.ShowSortbyAndFilterButton();
        }

        private void productListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection after each tap leaves no row marked as selected.
            productListView.SelectedItem = null;
        }

        private void producRecommenedproductListView_ItemTapped(object sender, ItemTappedEventArgs e){
           
            RecommendedproductListView.SelectedItem = null;
           
        }
        private void interestListView_ItemTapped(object sender, ItemTappedEventArgs e){
          
            interestListView.SelectedItem = null;
           
        }

        private void favouritesListView_ItemTapped(object sender, ItemTappedEventArgs e){
           
            favouritesListView.SelectedItem = null;
        }

        private void ProductRecognizer_Tapped(object sender, EventArgs args) {
            // While IsNavigatedtoPDP is true, further taps are ignored, so a quick second tap
            // cannot push a second detail page.
            if (!AldaLinApplicationContext.Instance.IsNavigatedtoPDP) {
                AldaLinApplicationContext.Instance.IsNavigatedtoPDP = true;
                productsViewModel.ShowIndicater();
                // The sender must be a ContentView whose BindingContext is a ProductsModel; any
                // other item type would make these casts throw.
                ContentView productView = (ContentView)sender;
                productListView.SelectedItem = null;
                ProductsModel product = (ProductsModel)productView.BindingContext;
               
                AldaLinApplicationContext.Instance.UpdateProductDetails(product);
                productsViewModel.HideIndicater();
                // Set before the push so that OnAppearing, on returning, takes the
                // refresh-one-section branch instead of a full reload.
                AldaLinApplicationContext.Instance.hasNavigatedBackFromPDP = true;
                Navigation.PushAsync(new ProductDetailPage());
            }
        }
        private void EntityProductRecognizer_Tapped(object sender, EventArgs args) {
            if (!AldaLinApplicationContext.Instance.IsNavigatedtoPDP) {
                AldaLinApplicationContext.Instance.IsNavigatedtoPDP = true;
                productsViewModel.ShowIndicater();
                ContentView productView = (ContentView)sender;
                productListView.SelectedItem = null;
                PEntityModel entityProduct = (PEntityModel)productView.BindingContext;
                // Items bound to PEntityModel are copied into a new ProductsModel with the product
                // and its favourite and interest flags, because UpdateProductDetails takes a
                // ProductsModel.
                ProductsModel productentityModel = new ProductsModel() {
                    product = entityProduct.PEntity.product,
                    isFav =
                     entityProduct.IsFav,
                    isPoi = entityProduct.IsPoi
                };
                AldaLinApplicationContext.Instance.UpdateProductDetails(productentityModel);
                productsViewModel.HideIndicater();
                AldaLinApplicationContext.Instance.hasNavigatedBackFromPDP = true;
                Navigation.PushAsync(new ProductDetailPage());
            }
        }
    }
}
