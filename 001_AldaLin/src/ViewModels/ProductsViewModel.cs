/*
 * Drives a product catalogue screen with three tabs: all products, points of interest and
 * favourites, plus a recommended-products mode, segment and technology filters and alphabetic
 * sorting. Each tab handler sets the visibility flags and TabSelected, then reloads that tab's
 * list from a new ProductsService. The products list is re-sorted after each load when a direction
 * is set, and the unsorted result is stored in the shared AldaLinApplicationContext so it can be
 * restored when all filters are removed. Filtering works in two stages: checkbox changes build a
 * draft in Beforefilter, and applying copies it into FilterTypeList and queries FilterService.
 * Attach must run before any command that scrolls, toggles the navigation bar or navigates, since
 * those call View directly.
 */
using AldaLin.AppServices;
using AldaLin.DataLayer.Services;
using AldaLin.Models;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using ZXing.Net.Mobile.Forms;
using ZXing;
using AldaLin.ViewModels.Base;
using AldaLin.Utility;
using AldaLin.Utility.Enum;
using System;
using Xamarin.Forms.Internals;
using Xamarin.Forms;
using Plugin.Media.Abstractions;
using FFImageLoading.Forms;

namespace AldaLin.ViewModels
{
    public partial class ProductsViewModel : BaseViewModel
    {
        #region Declaration

        /// <summary>
        /// Set by Attach and used by sorting, filter apply and removal, search and navigation to
        /// scroll the list, toggle the navigation bar and navigate; it stays null until Attach
        /// runs.
        /// </summary>
        IProductsView View;
        /// <summary>
        /// Replaced by a new instance on every load, so no service state carries over from one load
        /// to the next.
        /// </summary>
        ProductsService productsService;
        FilterService filterService;
        /// <summary>
        /// Draft of filter choices gathered while checkboxes toggle, before they are applied; it
        /// starts as an empty collection so CreateTokenView can insert into it right away.
        /// </summary>
        ObservableCollection<FilterType> beforefilter {get;set;} = new ObservableCollection<FilterType> ();
        bool showPointOfInterest;
        bool showFavourites;
        bool noRecords;
        bool noRecordsPOI;
        bool noRecordsFav;
        bool isScrolled;
        bool showtechnology;
        bool showFilterSelectedItem;
        bool showProductFilter;
        /// <summary>
        /// Holds a ProductMenuEnum value cast to int; the favourite and point-of-interest handlers
        /// compare it to decide whether the visible list must be reloaded.
        /// </summary>
        int tabSelected;
        bool showSortBy;
        /// <summary>
        /// Sort direction remembered across loads; the constructor leaves both flags false, which
        /// keeps the service order, until InitializeView or a sort command sets one.
        /// </summary>
        bool isDescending;
        bool isAscending;
        bool showRecommenedProducts;
        bool showFilterAndSortButton;
        /// <summary>
        /// Text shown with NoRecords, telling an empty product result apart from an empty
        /// recommendation result.
        /// </summary>
        string noRecordProductOrRecommendedMessage;


        #endregion

        #region InterFace
        public interface IProductsView
        {
            void HideNavigationBar();
            void ShowNavigationBar();
            void NavigateToProductDetailView();
            void NavigateProductSearch();
            void ProductscrollUp();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only wires the commands; Attach and then InitializeView must follow before the screen
        /// shows data.
        /// </summary>
        public ProductsViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// View initializing
        /// </summary>
        /// <param name="view">parameter it have View information</param>
        public void Attach(IProductsView view)
        {
            // Resets visibility to the Products tab and empties the shown products and the filter
            // draft, so a re-attached view starts without stale rows; the applied FilterTypeList
            // is left as it was.
            this.View = view;
            ShowSortBy = false;
            ShowRecommenedProducts = false;
            ShowFilterSelectedItem = false;
            ShowProducts = true;
            ShowPointOfInterest = false;
            ShowFavourites = false;

            // ProductsList stays null until the first load assigns it, hence the null check.
            if(ProductsList != null)
            {
                ProductsList.Clear();
            }
            if(Beforefilter != null)
            {
                Beforefilter.Clear();
            }
        }

        bool showProducts = true;
        public bool ShowProducts
        {
            get
            {
                return showProducts;
            }
            set
            {
                showProducts = value;
                RaisePropertyChanged("ShowProducts");
            }
        }

        public bool ShowPointOfInterest
        {
            get
            {
                return showPointOfInterest;
            }
            set
            {
                showPointOfInterest = value;
                RaisePropertyChanged("ShowPointOfInterest");
            }
        }

        public bool ShowFavourites
        {
            get
            {
                return showFavourites;
            }
            set
            {
                showFavourites = value;
                RaisePropertyChanged("ShowFavourites");
            }
        }

        public bool NoRecords
        {
            get
            {
                return noRecords;
            }
            set
            {
                noRecords = value;
                RaisePropertyChanged("NoRecords");
            }
        }

        public bool NoRecordsPOI
        {
            get
            {
                return noRecordsPOI;
            }
            set
            {
                noRecordsPOI = value;
                RaisePropertyChanged("NoRecordsPOI");
            }
        }

        public bool NoRecordsFav
        {
            get
            {
                return noRecordsFav;
            }
            set
            {
                noRecordsFav = value;
                RaisePropertyChanged("NoRecordsFav");
            }
        }

        /// <summary>
        /// Replaced with a new collection on each load instead of being changed in place, so the
        /// setter's notification refreshes bindings; the points-of-interest list below works the
        /// same way.
        /// </summary>
        ObservableCollection<PEntityModel> favouritesProductsList {get;set;}
        public ObservableCollection<PEntityModel> FavouritesProductsList
        {
            get
            {
                return favouritesProductsList;
            }
            set
            {
                favouritesProductsList = value;
                RaisePropertyChanged("FavouritesProductsList");
            }
        }

        ObservableCollection<PEntityModel> interestedProductsList {get;set;}
        public ObservableCollection<PEntityModel> InterestedProductsList
        {
            get
            {
                return interestedProductsList;
            }
            set
            {
                interestedProductsList = value;
                RaisePropertyChanged("InterestedProductsList");
            }
        }

        /// <summary>
        /// Holds either the full product list or the filtered result; sorting swaps in a new
        /// collection rather than reordering this one, so bindings are notified through the setter.
        /// </summary>
        ObservableCollection<ProductsModel> productsList {get;set;}
        public ObservableCollection<ProductsModel> ProductsList
        {

            get
            {               
                return productsList;

            }
            set
            {
                
                productsList = value;
                RaisePropertyChanged("ProductsList");
                
            }

        }



        /// <summary>
        /// Snapshot of the context's Products taken after each full load.
        /// </summary>
        ObservableCollection<ProductsModel> previousproductsList {get;set;}
        public ObservableCollection<ProductsModel> PreviousproductsList
        {
            get
            {
                return previousproductsList;
            }
            set
            {
                previousproductsList = value;
                RaisePropertyChanged("PreviousproductsList");
            }
        }

        /// <summary>
        /// Read from the application resources when the view model is constructed, so the
        /// "LightGreen" resource must exist by then.
        /// </summary>
        Color backgroundColorSortBy = (Color)Application.Current.Resources["LightGreen"];
        public Color BackgroundColorSortBy
        {
            get
            {
                return backgroundColorSortBy;
            }
            set
            {
                backgroundColorSortBy = value;
                RaisePropertyChanged("BackgroundColorSortBy");
            }
        }

        public bool IsScrolled
        {
            get
            {
                return isScrolled;
            }
            set
            {
                isScrolled = value;
                RaisePropertyChanged("IsScrolled");
            }
        }

        /// <summary>
        /// Starts true so the filter panel opens on the segment list.
        /// </summary>
        bool showSegment = true;
        public bool ShowSegment
        {
            get
            {
                return showSegment;
            }
            set
            {
                showSegment = value;
                RaisePropertyChanged("ShowSegment");
            }
        }

        public bool Showtechnology 
        {
            get
            {
                return showtechnology;
            }
            set
            {
                showtechnology = value;
                RaisePropertyChanged("Showtechnology");
            }
        }

        public bool ShowFilterSelectedItem
        {
            get
            {
                return showFilterSelectedItem;
            }
            set
            {
                showFilterSelectedItem = value;
                RaisePropertyChanged("ShowFilterSelectedItem");
            }
        }

        ObservableCollection<SegmentType> segmentlist {get;set;}
        public ObservableCollection<SegmentType> Segmentlist
        {
            get
            {
                return segmentlist;
            }
            set
            {
                segmentlist = value;
                RaisePropertyChanged("Segmentlist");
            }
        }

        ObservableCollection<TechnologyType> technologylist {get;set;}
        public ObservableCollection<TechnologyType> Technologylist
        {
            get
            {
                return technologylist;
            }
            set
            {
                technologylist = value;
                RaisePropertyChanged("Technologylist");
            }
        }

        public List<TechnologyType> previousTecnologyChecklist { get; set; }

        ObservableCollection<FilterType> filterSelectedlist {get;set;}
        public ObservableCollection<FilterType> FilterSelectedlist
        {
            get
            {
                return filterSelectedlist;
            }
            set
            {
                filterSelectedlist = value;
                RaisePropertyChanged("FilterSelectedlist");
            }
        }

        public bool ShowProductFilter
        {
            get
            {
                return showProductFilter;
            }
            set
            {
                showProductFilter = value;
                RaisePropertyChanged("ShowProductFilter");
            }
        }

        public int TabSelected
        {
            get
            {
                return tabSelected;
            }
            set
            {
                tabSelected = value;
                RaisePropertyChanged("TabSelected");
            }
        }
        /// <summary>
        /// Besides the flag, the setter swaps the sort button background, so every open or close of
        /// the sort panel also updates its colour.
        /// </summary>
        public bool ShowSortBy
        {
            get
            {
                return showSortBy;
            }
            set
            {
                showSortBy = value;

                // Reads the property just assigned, so this branches on the incoming value.
                if (ShowSortBy)
                {
                    BackgroundColorSortBy = (Color)Application.Current.Resources["SelectedGreen"];
                }
                else
                {
                    BackgroundColorSortBy = (Color)Application.Current.Resources["LightGreen"];
                }
                RaisePropertyChanged("ShowSortBy");
            }
        }

        public bool IsDescending
        {
            get
            {
                return isDescending;
            }
            set
            {
                isDescending = value;
                RaisePropertyChanged("IsDescending");
            }
        }

        public bool IsAscending
        {
            get
            {
                return isAscending;
            }
            set
            {                
                isAscending = value;
                RaisePropertyChanged("IsAscending");
            }
        }
        public bool ShowRecommenedProducts
        {
            get
            {
                return showRecommenedProducts;
            }
            set
            {
                showRecommenedProducts = value;
                RaisePropertyChanged("ShowRecommenedProducts");
            }
        }

        public bool ShowFilterAndSortButton
        {
            get
            {
                return showFilterAndSortButton;
            }
            set
            {
                showFilterAndSortButton = value;
                RaisePropertyChanged("ShowFilterAndSortButton");
            }
        }


        ObservableCollection<PEntityModel> recommendedproductsList {get;set;}
        public ObservableCollection<PEntityModel> RecommendedproductsList
        {
            get
            {
                return recommendedproductsList;
            }
            set
            {
                recommendedproductsList = value;
                RaisePropertyChanged("RecommendedproductsList");
            }
        }

        /// <summary>
        /// Filters actually applied to the shown products, while Beforefilter is the draft still
        /// being edited in the filter panel.
        /// </summary>
        ObservableCollection<FilterType> filterTypeList {get;set;}
        public ObservableCollection<FilterType> FilterTypeList
        {
            get
            {
                return filterTypeList;
            }
            set
            {
                filterTypeList = value;
                RaisePropertyChanged("FilterTypeList");
            }
        }

        /// <summary>
        /// Replaced by a copy of FilterTypeList on cancel and on filter removal, so later draft
        /// edits do not change the applied list.
        /// </summary>
        public ObservableCollection<FilterType> Beforefilter
        {
            get
            {
                return beforefilter;
            }
            set
            {
                beforefilter = value;
                RaisePropertyChanged("Beforefilter");
            }
        }

        public string NoRecordProductOrRecommendedMessage
        {
            get
            {
                return noRecordProductOrRecommendedMessage;
            }
            set
            {
                noRecordProductOrRecommendedMessage = value;
                RaisePropertyChanged("NoRecordProductOrRecommendedMessage");
            }
        }

        // Commands
        public System.Windows.Input.ICommand ProductsCommand { get; set; }
        public System.Windows.Input.ICommand PointOfInterestCommand { get; set; }
        public System.Windows.Input.ICommand FavouritesCommand { get; set; }
        public System.Windows.Input.ICommand FilterSegmentCommand { get; set; }
        public System.Windows.Input.ICommand FilterTechnologyCommand { get; set; }
        public System.Windows.Input.ICommand ProductFilterRibbonBtnCommand { get; set; }
        public System.Windows.Input.ICommand FilterRibbonBtnSelectedCommand { get; set; }
        public System.Windows.Input.ICommand CancelRibbonBtnSelectedCommand { get; set; }
        public System.Windows.Input.ICommand ShowSearchBarCommand { get; set; }
        public System.Windows.Input.ICommand HideSearchBarCommand { get; set; }

        public System.Windows.Input.ICommand MarkFavCommand { get; set; }
        public System.Windows.Input.ICommand MarkFavCommandFromPEntity { get; set; }
        public System.Windows.Input.ICommand MarkPOICommand { get; set; }
        public System.Windows.Input.ICommand MarkPOICommandFromPEntity { get; set; }
        public System.Windows.Input.ICommand ClearCheckBoxCommond { get; set; }
        public System.Windows.Input.ICommand RemoveSelectedFilterCommand { get; set; }

        public System.Windows.Input.ICommand ShowSortCommand { get; set; }

        public System.Windows.Input.ICommand SortByAscendingCommand { get; set; }

        public System.Windows.Input.ICommand SortByDescendingCommand { get; set; }


        /// <summary>
        /// After create this method is called
        /// to initialize command and do other ViewModel Initializing
        /// </summary>
        public void Initialize()
        {
            // The async methods are wrapped in async lambdas, so Execute returns to the caller
            // before loading has finished.
            ProductsCommand = new Command(async () => await OnClickProducts());
            PointOfInterestCommand = new Command(async () => await OnClickPointOfInterest());
            FavouritesCommand = new Command(async () => await OnClickFavourites());
            // Command<object> handlers get the CommandParameter; the mark handlers require it to
            // be the tapped CachedImage whose BindingContext is the list item.
            MarkFavCommandFromPEntity = new Command<object>(OnClickMarkFavfromFavAndPOIList);
            FilterSegmentCommand = new Command(OnClickFilterSegment);
            FilterTechnologyCommand = new Command(OnClickFilterTechnology);
            ProductFilterRibbonBtnCommand = new Command<object>(OnclickProductFilterRibbonBtnAsync);

            FilterRibbonBtnSelectedCommand = new Command(OnClickFilterSelectedRibbonBtn);
            CancelRibbonBtnSelectedCommand = new Command<object>(OnClickCancelSelectedFilterItem);
            ShowSearchBarCommand = new Command(OnClickSearch);
            HideSearchBarCommand = new Command(OnClickBackSearchButton);
            MarkFavCommand = new Command<object>(OnClickMarkFav);

            ClearCheckBoxCommond = new Command(ClearCheckBox);

            MarkPOICommand = new Command<object>(OnClickPOI);
            MarkPOICommandFromPEntity = new Command<object>(OnClickMarkPOIfromFavAndPOIList);
            ShowSortCommand = new Command(OnClickProductSortBy);
            SortByAscendingCommand = new Command(ProductSortByAscending);
            SortByDescendingCommand = new Command(ProductSortByDescending);
        }

        /// <summary>
        /// Sort by ascending
        /// </summary>
        private void ProductSortByAscending()
        {
            // When returning from the product detail page the scroll position is kept; otherwise
            // the list jumps to the top before it is reordered.
            if (!AldaLinApplicationContext.Instance.hasNavigatedBackFromPDP)
            {
                View.ProductscrollUp();
            }
            IsAscending = true;
            IsDescending = false;
            ShowIndicater();
            // Orders by product.Description with a stable sort and materialises with ToList before
            // ProductsList is replaced, because ProductsList is the source being read; for example
            // "Pump", "Valve", "Anchor" becomes Anchor, Pump, Valve.
            var filteredItems = ProductsList.OrderBy(o => o.product.Description).ToList();
            ProductsList = new ObservableCollection<ProductsModel>(filteredItems);
            // Closing the panel through the property also resets the sort button colour to
            // LightGreen.
            ShowSortBy = false;
            HideIndicater();
        }

        /// <summary>
        /// Sort by descending
        /// </summary>
        private void ProductSortByDescending()
        {
            // Same scroll rule as the ascending sort.
            if (!AldaLinApplicationContext.Instance.hasNavigatedBackFromPDP)
            {
                View.ProductscrollUp();
            }
            IsAscending = false;
            IsDescending = true;
            ShowIndicater();
            // Descending order by description; "Pump", "Valve", "Anchor" becomes Valve, Pump,
            // Anchor.
            var filteredItems =
                        ProductsList
                            .OrderByDescending(o => o.product.Description).ToList();
            ProductsList = new ObservableCollection<ProductsModel>(filteredItems);
            ShowSortBy = false;
            HideIndicater();
        }

        /// <summary>
        /// This method called on OnClickProduct SortBy
        /// </summary>
        public void OnClickProductSortBy()
        {
            // Toggles the sort panel; the setter also switches the button colour.
            ShowSortBy = ShowSortBy ? false : true;
        }

        /// <summary>
        /// This method is called when user click on POI filter called from productlist mark poi
        /// add product on poi list
        /// </summary>
        /// <param name="sender">getting productmodel from this parameter</param>
        public async void OnClickPOI(object sender)
        {
            // The sender must be a CachedImage bound to a ProductsModel; the item's busy indicator
            // is turned on here and this method does not turn it off.
            var value = (ProductsModel)(sender as CachedImage).BindingContext;
            value.IsVisibleIndicator = true;
            // Call to poi method
            await AldaLinApplicationContext.Instance.OnClickMarkPOI(value);

        }

        /// <summary>
        /// On click mark poi from favourites an poi
        /// </summary>
        /// <param name="sender">parameter taken for calling method fro cachedimage</param>
        public async void OnClickMarkPOIfromFavAndPOIList(object sender)
        {
            // Same as OnClickPOI, but for items in the favourites and points-of-interest lists,
            // which are bound to PEntityModel.
            var value = (PEntityModel)(sender as CachedImage).BindingContext;
            value.IsVisibleIndicator = true;
            await AldaLinApplicationContext.Instance.OnClickMarkPOIPEntity(value);
            
            // Reloads only while the points-of-interest tab is showing, so an unmarked item
            // disappears from it; on other tabs that list is refreshed when its tab is opened.
            if (TabSelected == (int)ProductMenuEnum.PointOfInterest)
            {
                await LoadInterestedProductsAsync();
            }

        }

        /// <summary>
        /// Mark Fav from all product and recommended list
        /// </summary>
        /// <param name="sender"></param>
        public async void OnClickMarkFav(object sender)
        {
            // The sender must be a CachedImage bound to a ProductsModel from the products or
            // recommended list.
            var value = (ProductsModel)(sender as CachedImage).BindingContext;
            value.IsVisibleIndicator = true;
            await AldaLinApplicationContext.Instance.OnClickMarkFav(value);

        }

        /// <summary>
        /// On when click on mark fav from fav and poi list
        /// </summary>
        /// <param name="sender">getting PEntityModel from parameter</param>
        public async void OnClickMarkFavfromFavAndPOIList(object sender)
        {
            // The sender must be a CachedImage bound to a PEntityModel; the indicator is turned on
            // before the asynchronous mark call.
            var value = (PEntityModel)(sender as CachedImage).BindingContext;
            value.IsVisibleIndicator = true;
            await AldaLinApplicationContext.Instance.OnClickMarkFavPEntity(value);          
            // Reloads favourites only while that tab is showing, so an unmarked favourite drops
            // out of the visible list.
            if (TabSelected == (int)ProductMenuEnum.Favourites)               
            {               
                await LoadFavouritesProductsAsync();
            }
        }

        /// <summary>
        /// In this method asign check ascending as true
        /// and call OnclickProducts
        /// </summary>
        /// <returns></returns>
        public async Task InitializeView()
        {
            // Defaults to ascending order and clears applied filters and the shared segment and
            // technology lists before the first products load, so that load is unfiltered and
            // sorted by description.
            IsAscending = true;
            IsDescending = false;
            ClearFilter();
            await OnClickProducts();
        }

        /// <summary>
        /// On load view loading favoutiteslist 
        /// </summary>
        /// <returns></returns>
        public async Task LoadFavouritesProductsAsync()
        {
            // This method only ever sets NoRecordsFav to true; OnClickFavourites sets it false
            // before calling.
            productsService = new ProductsService();
            var aProducts = await productsService.GetFavouriteProducts();

            // Both null and empty results give an empty collection, so the binding never receives
            // null.
            if (aProducts != null && aProducts.Count != 0)
            {                
                FavouritesProductsList = new ObservableCollection<PEntityModel>(aProducts);
            }
            else
            {
                FavouritesProductsList = new ObservableCollection<PEntityModel>();
                NoRecordsFav = true;
            }
        }

        /// <summary>
        /// ON load view loading interest list
        /// </summary>
        /// <returns></returns>
        public async Task LoadInterestedProductsAsync()
        {
            // Same pattern as the favourites load; NoRecordsPOI is only set true here and cleared
            // by OnClickPointOfInterest.
            productsService = new ProductsService();
            var aProducts = await productsService.GetInterestedProducts();

            if (aProducts != null && aProducts.Count != 0)
            {
                InterestedProductsList = new ObservableCollection<PEntityModel>(aProducts);
            }
            else
            {
                InterestedProductsList = new ObservableCollection<PEntityModel>();
                NoRecordsPOI = true;
            }
        }

        /// <summary>
        /// Loading products list
        /// </summary>
        /// <returns></returns>
        public async Task LoadProductsAsync()
        {
            productsService = new ProductsService();
            // Passes null to GetProducts; this call feeds both the shown list and the saved copy
            // in the context.
            var aProducts = await productsService.GetProducts(null);

            if (aProducts != null && aProducts.Count != 0)
            {
                // This unsorted list is replaced at once by a sorted copy when either direction
                // flag is set.
                ProductsList = new ObservableCollection<ProductsModel>(aProducts);

                
                if (IsAscending)
                {
                    ProductSortByAscending();
                }
                else if (IsDescending)
                {
                    ProductSortByDescending();
                }
                // The context receives the unsorted service result; its Products list is later
                // used to restore the view when every filter is removed.
                AldaLinApplicationContext.Instance.UpdatePreviousProduct(aProducts);
                PreviousproductsList = new ObservableCollection<ProductsModel>(AldaLinApplicationContext.Instance.Products);

            }
            else
            {
                // An empty result still gives a non-null collection, which OnClickProducts then
                // reports as no records.
                ProductsList = new ObservableCollection<ProductsModel>();
            }
        }

        /// <summary>
        /// On Click Products
        /// </summary>
        /// <returns></returns>
        public async Task OnClickProducts()
        {        
            // Resets scroll and empty state, then sets the tab flags before
            // ShowSortbyAndFilterButton, which reads them.
            ShowIndicater();           
            IsScrolled = false;
            NoRecords = false;
            // Manually assigning ShowProducts value
            ShowProducts = true;
            ShowPointOfInterest = false;
            ShowFavourites = false;
            ShowSortbyAndFilterButton();
            TabSelected = (int)ProductMenuEnum.Products;
            // In recommended mode the recommendations are loaded instead, and
            // GetRecommendedProductAsync sets NoRecords itself.
            if (ShowRecommenedProducts)
            {
                await GetRecommendedProductAsync();
            }
            else
            {
                // With filters applied the filtered ProductsList is kept rather than reloaded, so
                // switching back to this tab keeps the filter result.
                if (!ShowFilterSelectedItem)
                {                    
                    await LoadProductsAsync();                   
                }
                // Decides the empty state from whatever ProductsList now holds, whether freshly
                // loaded or still filtered.
                if (ProductsList != null && ProductsList.Count != 0)
                {
                    NoRecords = false;
                }
                else
                {
                    NoRecords = true;
                    NoRecordProductOrRecommendedMessage  = "No Products";
                }
            }
            HideIndicater();
        }

        /// <summary>
        /// Show sort by and filter button 
        /// if ShowProduct is true
        /// and show recommended show is false
        /// </summary>
        public void ShowSortbyAndFilterButton()
        {
            // Filter and sort buttons appear only on the Products tab outside recommended mode;
            // the tab handlers call this after setting their flags, so the order of those
            // assignments matters.
            if (ShowProducts && ShowRecommenedProducts == false)
            {
                ShowFilterAndSortButton = true;
            }
            else
            {
                ShowFilterAndSortButton = false;
            }
        }

        /// <summary>
        /// On clicking PointOfInterest after assigning values loading interest list 
        /// </summary>
        /// <returns></returns>
        public async Task OnClickPointOfInterest()
        {
            // Clears the empty flag and scroll state, switches the tab flags, then loads the list.
            ShowIndicater();
            NoRecordsPOI = false;
            // Manually Assiging ShowPointOfInterest value
            ShowProducts = false;
            ShowFavourites = false;
            IsScrolled = false;
            ShowPointOfInterest = true;
            ShowSortbyAndFilterButton();
            await LoadInterestedProductsAsync();
            // Unlike OnClickProducts, the tab index is updated only after the list has loaded.
            TabSelected = (int)ProductMenuEnum.PointOfInterest;
            HideIndicater();
        }

        /// <summary>
        /// On clicking favoutites after assigning values loading favourites list
        /// </summary>
        /// <returns></returns>
        public async Task OnClickFavourites()
        {
            // Same sequence as the points-of-interest tab, with TabSelected also set after the
            // load.
            ShowIndicater();
            NoRecordsFav = false;
            IsScrolled = false;
            // Manually assigning Show favourites value
            ShowProducts = false;
            ShowPointOfInterest = false;
            ShowFavourites = true;
            ShowSortbyAndFilterButton();
            await LoadFavouritesProductsAsync();
            TabSelected = (int)ProductMenuEnum.Favourites;
            HideIndicater();
        }

        /// <summary>
        /// On Click technology from product filters
        /// </summary>
        private void OnClickFilterTechnology()
        {
            // The segment and technology panels are exclusive: showing one hides the other.
            ShowSegment = false;
            Showtechnology = true;
        }

        /// <summary>
        /// On click Segment from product filter 
        /// </summary>
        private void OnClickFilterSegment()
        {
            Showtechnology = false;
            ShowSegment = true;
        }

        /// <summary>
        /// On click filter ribbon button loading segment andn technolgy
        /// list
        /// </summary>
        /// <param name="obj"></param>
        private async void OnclickProductFilterRibbonBtnAsync(object obj)
        {    
           
            // Closes the sort panel and opens the filter panel on segments.
            ShowIndicater();
            ShowSortBy = false;
            ShowSegment = true;
            Showtechnology = false;
            // Loading Segment from filter service
              var aSegmentTypesList = await AldaLinApplicationContext.Instance.GetSegmentListAsync();

              // The lists are replaced only when the context returns items; on null or empty the
              // previous lists and their check states stay.
              if (aSegmentTypesList != null && aSegmentTypesList.Count != 0)
              {
                    Segmentlist = new ObservableCollection<SegmentType>(aSegmentTypesList);
              }
            // Loading technology from filter service
              var aTechnologyTypesList = await AldaLinApplicationContext.Instance.GetTechnologyListAsync();

              if (aTechnologyTypesList!= null && aTechnologyTypesList.Count != 0)
              {
                    Technologylist = new ObservableCollection<TechnologyType>(aTechnologyTypesList);
              }

            // The panel appears only after both lists have been requested.
            ShowProductFilter = true;
            HideIndicater();
        }

        /// <summary>
        /// Creating token view with filter data type
        /// </summary>
        /// <param name="filterType"></param>
        public void CreateTokenView(FilterType filterType) 
        {           
            // Checked filters are put at the front, so the newest comes first: checking A and then
            // B gives [B, A]. Checking the same name twice inserts it twice, and one uncheck
            // removes only one copy.
            if (filterType.IsChecked)
            {
                Beforefilter.Insert(0,filterType);
            }                                          
            else
            {
                // Removes the first entry with the same FilterName; when none matches,
                // Remove(null) finds nothing and leaves the collection unchanged.
                FilterType filterReset = Beforefilter.Where(x => x.FilterName == filterType.FilterName).FirstOrDefault();
                Beforefilter.Remove(filterReset);  
            }                
        }

        /// <summary>
        /// On click filter rilbbon and loading product list
        ///  by filter
        /// </summary>
        private async void OnClickFilterSelectedRibbonBtn()
        {
            ShowIndicater();
            // Scrolls to the top every time, with no check of the product-detail flag.
            View.ProductscrollUp();
            ShowProductFilter = false;
            
            // Copies the draft so that later checkbox changes do not alter the applied filters.
            FilterTypeList = new ObservableCollection<FilterType>(Beforefilter);
            // An empty draft means every filter was cleared, so the saved full list from the
            // context is shown again; if that list is empty, ProductsList keeps its current
            // contents.
            if (Beforefilter.Count != 0)
            {
                ShowFilterSelectedItem = true;
                // Load product by filter
                 await LoadProductsBySegmentTechnologyAsync(FilterTypeList);
            }
            else
            {
                // On there is no selected filter, loading the saved products list
                if(AldaLinApplicationContext.Instance.Products != null && AldaLinApplicationContext.Instance.Products.Count != 0)
                {
                    ProductsList = new ObservableCollection<ProductsModel>(AldaLinApplicationContext.Instance.Products);
                    NoRecords = false;
                }
                ShowFilterSelectedItem = false;
            }
            HideIndicater();
        }

        /// <summary>
        /// Loading product list using technology and segment
        /// </summary>
        /// <param name="parmeter">getting list of selected items</param>
        /// <returns></returns>
        public async Task LoadProductsBySegmentTechnologyAsync(ObservableCollection<FilterType> parmeter)
        {
            // The sort methods called below also show and hide the indicator.
            ShowIndicater();
            filterService = new FilterService();
            // Queries with the applied filters; the result replaces the shown list.
            var aProducts = await filterService.GetProductsBySegmentTechnology(parmeter);
            if (aProducts != null && aProducts.Count != 0)
            {
                
                ProductsList = new ObservableCollection<ProductsModel>(aProducts);

                // Applies the same remembered sort direction as a full load.
                if (IsAscending)
                {
                    ProductSortByAscending();
                }
                else if (IsDescending)
                {
                    ProductSortByDescending();
                }
                NoRecords = false;
            }
            else
            {
                // An empty collection plus the no-records message, rather than a null list.
                ProductsList = new ObservableCollection<ProductsModel>();
                NoRecords = true;
                NoRecordProductOrRecommendedMessage = "No Products";
            }
            HideIndicater();
            
        }

        /// <summary>
        /// On click cancel on the filter 
        ///  assigning previos filter ribon button slection
        /// and clear filter 
        /// </summary>
        /// <param name="obj">parameter is not using for any value</param>
        private void OnClickCancelSelectedFilterItem(object obj)
        {
            // Update all back the ribbon button color
            // the selection in ribbon button before clear
            if(FilterTypeList != null && FilterTypeList.Count !=0)
            {
                // The chips for filters applied earlier stay visible after cancelling.
                ShowFilterSelectedItem = true;
            }
            else
            {
                ShowFilterSelectedItem = false;
            }
            ShowProductFilter = false;
            // After cleare told as list and previos list updating
            Technologylist?.ForEach(o => o.IsChecked = false);

            // Unchecks every box, then re-checks only the applied ones, which drops any unapplied
            // draft change. For example, with [Segment X] applied, a user who also checks
            // Technology Y and cancels ends with only X checked and Beforefilter = [X].
            Segmentlist?.ForEach(o => o.IsChecked = false);

            if (FilterTypeList != null && FilterTypeList.Count != 0)
            {
                // Resets the draft to a copy of the applied filters.
                Beforefilter = new ObservableCollection<FilterType>(FilterTypeList);
                foreach (var item in FilterTypeList)
                {
                    TechnologycheckboxTrueupdate(item);
                }
            }
            else if (Beforefilter != null)
            {
                // With no applied filters the draft is simply emptied.
                Beforefilter.Clear();
            }
        }

        /// <summary>
        /// Clearing all selection in technology and segment list
        /// </summary>
        private void ClearCheckBox()
        {
            // Queued on the main thread because it changes bound collections and properties, so
            // the clearing runs after this method returns.
            Device.BeginInvokeOnMainThread(() =>
            {
                Technologylist?.ForEach(o => o.IsChecked = false);
                Segmentlist?.ForEach(o => o.IsChecked = false);
                if (Beforefilter != null)
                {
                    Beforefilter.Clear();
                }
            });
        }

        /// <summary>
        /// For update technology and segment list after going back the 
        /// productfilterview page
        /// </summary>
        /// <param name="filterType">getting filtertype </param>
        public void TechnologycheckboxTrueupdate(FilterType filterType)
        {
            // type is compared with FilterTypeEnum values cast to int; any other value changes
            // nothing.
            if (filterType.type == (int)FilterTypeEnum.Segment)
            {
                // Requires at least one segment whose name matches, since Last() throws on an
                // empty sequence; when names repeat, the last match is used.
                var aSegment = Segmentlist.Where(x => x.segment == filterType.FilterName).Last();
                aSegment.IsChecked = true;
                // Removing and re-adding raises collection change events and moves the item to the
                // end: [A, B, C] with B updated becomes [A, C, B].
                Segmentlist.Remove(aSegment);
                Segmentlist.Add(aSegment);
                
            }
            else if(filterType.type == (int)FilterTypeEnum.Technology)
            {
                // Same lookup for technologies; a matching technology name must exist.
                var aTechnology = Technologylist.Where(x => x.technology == filterType.FilterName).Last();
                aTechnology.IsChecked = true;
                Technologylist.Remove(aTechnology);
                Technologylist.Add(aTechnology);
            }
        }

        /// <summary>
        /// For update technology and segment list after going back the 
        /// productfilterview page
        /// </summary>
        /// <param name="filterType">getting filtertype </param>
        public void Technologycheckboxupdate(FilterType filterType)
        {
            // Mirror of TechnologycheckboxTrueupdate that unchecks instead, used when an applied
            // filter is removed.
            if (filterType.type == (int)FilterTypeEnum.Segment)
            {
                var aSegment = Segmentlist.Where(x => x.segment == filterType.FilterName).Last();
                aSegment.IsChecked = false;
                // As above, the unchecked segment moves to the end of the list.
                Segmentlist.Remove(aSegment);
                Segmentlist.Add(aSegment);

            }
            else if (filterType.type == (int)FilterTypeEnum.Technology)
            {
                // A matching technology must exist, or Last() throws.
                var aTechnology = Technologylist.Where(x => x.technology == filterType.FilterName).Last();
                aTechnology.IsChecked = false;
                Technologylist.Remove(aTechnology);
                Technologylist.Add(aTechnology);
            }
        }

        /// <summary>
        /// When deselect filter this method removing from 
        /// depending on that selected products and recommend
        /// products list will be updated with new product list
        /// </summary>
        /// <param name="obj">passing filtertype model as object</param>
        public async Task RemoveSelectedFilterAsync(object obj)
        {
            // Scrolls to the top unconditionally, then casts; obj must be a FilterType.
            View.ProductscrollUp();
            FilterType value = (FilterType)obj;
       
            // Removes that instance from the applied list and unchecks its box.
            FilterTypeList.Remove(value);
            Technologycheckboxupdate(value);

            // Resets the draft to the remaining applied filters, so the panel reopens in the same
            // state.
            Beforefilter = new ObservableCollection<FilterType>(FilterTypeList);

            // Removing the last filter brings back the saved full list from the context instead of
            // querying again.
            if (FilterTypeList.Count == 0)
            {                 
                ShowFilterSelectedItem = false;                
                if (AldaLinApplicationContext.Instance.Products != null && AldaLinApplicationContext.Instance.Products.Count != 0)
                {                    
                    ProductsList = new ObservableCollection<ProductsModel>(AldaLinApplicationContext.Instance.Products);
                    NoRecords = false;                
                } 
            }
            else
            {
                // With filters remaining, the products are queried again, and the empty state is
                // then taken from the new ProductsList.
                await LoadProductsBySegmentTechnologyAsync(FilterTypeList);
                if (ProductsList.Count == 0)
                {
                    NoRecords = true;
                    NoRecordProductOrRecommendedMessage = "No Products";
                }
                else
                {
                    NoRecords = false;
                }
            }
        }


        /// <summary>
        /// Loading Recommended products list
        /// </summary>
        /// <returns></returns>
        public async Task GetRecommendedProductAsync()
        {
            // Clears the empty state before loading the recommendations.
            NoRecords = false;
            ShowIndicater();
            productsService = new ProductsService();
            var aProducts = await productsService.GetRecommendedList();

            // On an empty result RecommendedproductsList keeps its previous contents; only
            // NoRecords and the message mark the result as empty.
            if (aProducts != null && aProducts.Count != 0)
            {
                RecommendedproductsList = new ObservableCollection<PEntityModel>(aProducts);
            }
            else
            {
                NoRecords = true;
                NoRecordProductOrRecommendedMessage = "No Recommened Products";
            }
            HideIndicater();
        }

        /// <summary>
        /// Click search button
        /// </summary>
        private void OnClickSearch()
        {
            // Hide the top menu, when page is in search mode
            View.HideNavigationBar();
            //search enablilng search edit text field and  clears the 
            //search text field when search screen is loading.
            SearchEntryText = string.Empty;
            ShowSearchBar = true;
        }

        /// <summary>
        /// click search back button
        /// </summary>
        public void OnClickBackSearchButton()
        {
            // Reverse of OnClickSearch: the navigation bar returns, the search bar hides and the
            // text is cleared.
            View.ShowNavigationBar();
            ShowSearchBar = false;
            SearchEntryText = string.Empty;
        }

        /// <summary>
        /// Clear all the value is that property
        /// </summary>
        public void ClearFilter()
        {
            // Hides the chips and the filter panel and empties the applied filters in place; the
            // draft and the checkbox states are left as they are.
            ShowFilterSelectedItem = false;
            ShowProductFilter = false;
            if (FilterTypeList != null)
            {
                // Clears through the backing field, which is the same collection the property
                // returns.
                filterTypeList.Clear();
            }        
            // These lists belong to the shared context, so every reader of the context sees them
            // emptied.
            if (AldaLinApplicationContext.Instance.SegmentList != null)
            {
                AldaLinApplicationContext.Instance.SegmentList.Clear();
            }
            if (AldaLinApplicationContext.Instance.TechnologyList != null)
            {
                AldaLinApplicationContext.Instance.TechnologyList.Clear();
            }
        }


        /// <summary>
        /// Navigate to search view page
        /// </summary>
        public void NavigateProductSearch()
        {
            View.NavigateProductSearch();
        }

        /// <summary>
        /// Navigate to product detail
        /// </summary>
        public void NavigateProductDetail()
        {
            // Set before navigating, so that on return the sort methods keep the scroll position
            // instead of jumping to the top.
            AldaLinApplicationContext.Instance.hasNavigatedBackFromPDP = true;
            View.NavigateToProductDetailView();
        }


        #endregion
    }
}
