using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using AldaLin.AppServices;
using AldaLin.DataLayer.Services;
using AldaLin.Models;
using AldaLin.Utility.Enum;
using AldaLin.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AldaLin.ViewModels
{
	public class ProductSearchViewModel : BaseViewModel
	{
		#region Variables

		/// <summary>
		/// The view.
		/// </summary>
		IProductSearchView View;

		/// <summary>
		/// The show segment.
		/// </summary>
		private bool showSegment = true;

		/// <summary>
		/// The show filter selected item.
		/// </summary>
		private bool showFilterSelectedItem;

		/// <summary>
		/// The show product filter.
		/// </summary>
		private bool showProductFilter;

		/// <summary>
		/// The showtechnology.
		/// </summary>
		private bool showtechnology;

		/// <summary>
		/// The searchlbl.
		/// </summary>
		private string searchlbl;

		/// <summary>
		/// The is scrolled.
		/// </summary>
		private bool isScrolled;

		/// <summary>
		/// The show sort by.
		/// </summary>
		private bool showSortBy;

		/// <summary>
		/// The background color sort by.
		/// </summary>
		private Color backgroundColorSortBy = (Color)Application.Current.Resources["LightGreen"];

		/// <summary>
		/// The is descending.
		/// </summary>
		private bool isDescending;

		/// <summary>
		/// The is ascending.
		/// </summary>
		private bool isAscending;

		/// <summary>
		/// The filter service.
		/// </summary>
		FilterService filterService;

		/// <summary>
		/// The no records.
		/// </summary>
		private bool noRecords;
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the show segment.
		/// </summary>
		public bool ShowSegment
		{
			get
			{
				return this.showSegment;
			}
			set
			{
				this.showSegment = value;
				this.RaisePropertyChanged("ShowSegment");
			}
		}

		/// <summary>
		/// Gets or sets the show filter selected item.
		/// </summary>
		public bool ShowFilterSelectedItem
		{
			get
			{
				return this.showFilterSelectedItem;
			}
			set
			{
				this.showFilterSelectedItem = value;
				this.RaisePropertyChanged("ShowFilterSelectedItem");
			}
		}

		/// <summary>
		/// Gets or sets the show product filter.
		/// </summary>
		public bool ShowProductFilter
		{
			get
			{
				return this.showProductFilter;
			}
			set
			{
				this.showProductFilter = value;
				this.RaisePropertyChanged("ShowProductFilter");
			}
		}

		/// <summary>
		/// Gets or sets the filter type list.
		/// </summary>
		ObservableCollection<FilterType> filterTypeList { get; set; }

		/// <summary>
		/// Gets or sets the filter type list.
		/// </summary>
		public ObservableCollection<FilterType> FilterTypeList
		{
			get { return filterTypeList; }
			set
			{
				filterTypeList = value;
				this.RaisePropertyChanged("FilterTypeList");
			}
		}

		/// <summary>
		/// Gets or sets the beforefilter.
		/// </summary>
		ObservableCollection<FilterType> beforefilter { get; set; } = new ObservableCollection<FilterType>();

		/// <summary>
		/// Gets or sets the beforefilter.
		/// </summary>
		public ObservableCollection<FilterType> Beforefilter
		{
			get { return beforefilter; }
			set
			{
				beforefilter = value;
				this.RaisePropertyChanged("Beforefilter");
			}
		}
		/// <summary>
		/// Gets or sets the previousproducts list.
		/// </summary>
		ObservableCollection<ProductsModel> previousproductsList { get; set; }

		/// <summary>
		/// Gets or sets the previousproducts list.
		/// </summary>
		public ObservableCollection<ProductsModel> PreviousproductsList
		{
			get { return previousproductsList; }
			set
			{
				previousproductsList = value;
				this.RaisePropertyChanged("PreviousproductsList");
			}
		}

		/// <summary>
		/// Gets or sets the products list.
		/// </summary>
		ObservableCollection<ProductsModel> productsList { get; set; }

		/// <summary>
		/// Gets or sets the products list.
		/// </summary>
		public ObservableCollection<ProductsModel> ProductsList
		{
			get { return productsList; }
			set
			{
				productsList = value;
				this.RaisePropertyChanged("ProductsList");
			}
		}

		/// <summary>
		/// Gets or sets the Showtechnology.
		/// </summary>
		public bool Showtechnology
		{
			get
			{
				return this.showtechnology;
			}
			set
			{
				this.showtechnology = value;
				this.RaisePropertyChanged("Showtechnology");
			}
		}

		/// <summary>
		/// Gets or sets the segment list.
		/// </summary>
		ObservableCollection<SegmentType> segmentlist { get; set; }

		/// <summary>
		/// Gets or sets the segment list.
		/// </summary>
		public ObservableCollection<SegmentType> Segmentlist
		{
			get
			{
				return this.segmentlist;
			}
			set
			{
				this.segmentlist = value;
				this.RaisePropertyChanged("Segmentlist");
			}
		}

		/// <summary>
		/// Gets or sets the technology list.
		/// </summary>
		ObservableCollection<TechnologyType> technologylist { get; set; }

		/// <summary>
		/// Gets or sets the technology list.
		/// </summary>
		public ObservableCollection<TechnologyType> Technologylist
		{
			get { return technologylist; }
			set
			{
				technologylist = value;
				this.RaisePropertyChanged("Technologylist");
			}
		}

		/// <summary>
		/// Gets or sets the searchlbl.
		/// </summary>
		public string Searchlbl
		{
			get
			{
				return this.searchlbl;
			}
			set
			{
				this.searchlbl = value;
				this.RaisePropertyChanged("Searchlbl");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is scrolled.
		/// </summary>
		public bool IsScrolled
		{
			get { return isScrolled; }
			set
			{
				isScrolled = value;
				this.RaisePropertyChanged("IsScrolled");
			}
		}

		/// <summary>
		/// Gets or sets the show sort by.
		/// </summary>
		public bool ShowSortBy
		{
			get { return showSortBy; }
			set
			{
				showSortBy = value;
				if (ShowSortBy)
				{
					BackgroundColorSortBy = (Color)Application.Current.Resources["SelectedGreen"];
				}
				else
				{
					BackgroundColorSortBy = (Color)Application.Current.Resources["LightGreen"];
				}
				this.RaisePropertyChanged("ShowSortBy");
			}
		}

		/// <summary>
		/// Gets or sets the background color sort by.
		/// </summary>
		public Color BackgroundColorSortBy
		{
			get { return backgroundColorSortBy; }
			set
			{
				backgroundColorSortBy = value;
				this.RaisePropertyChanged("BackgroundColorSortBy");
			}
		}

		/// <summary>
		/// Gets or sets the is descending.
		/// </summary>
		public bool IsDescending
		{
			get
			{
				return this.isDescending;
			}
			set
			{
				this.isDescending = value;
				this.RaisePropertyChanged("IsDescending");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is ascending.
		/// </summary>
		public bool IsAscending
		{
			get { return isAscending; }
			set
			{
				isAscending = value;
				this.RaisePropertyChanged("IsAscending");
			}
		}

        public bool NoRecords
        {
            get { return noRecords; }
            set
            {
                noRecords = value;
                this.RaisePropertyChanged("NoRecords");
            }
        }

		/// <summary>
		/// Gets or sets the show search bar command.
		/// </summary>
		/// <value>The show search bar command.</value>
		public ICommand ShowSearchBarCommand { get; set; }

		/// <summary>
		/// Gets or sets the hide search bar command.
		/// </summary>
		/// <value>The hide search bar command.</value>
		public ICommand HideSearchBarCommand { get; set; }

		/// <summary>
		/// Gets or sets the Mark Favourite Command.
		/// </summary>
		public ICommand MarkFavCommand { get; set; }

		/// <summary>
		/// Gets or sets the Mark POI Command.
		/// </summary>
		public ICommand MarkPOICommand { get; set; }

		/// <summary>
		/// Gets or sets the show sort command.
		/// </summary>
		/// <value>The show sort command.</value>
		public ICommand ShowSortCommand { get; set; }

		/// <summary>
		/// Gets or sets the sort by ascending command.
		/// </summary>
		/// <value>The sort by ascending command.</value>
		public ICommand SortByAscendingCommand { get; set; }

		/// <summary>
		/// Gets or sets the sort by descending command.
		/// </summary>
		/// <value>The sort by descending command.</value>
		public ICommand SortByDescendingCommand { get; set; }

		/// <summary>
		/// Gets or sets the filter segment command.
		/// </summary>
		/// <value>The filter segment command.</value>
		public ICommand FilterSegmentCommand { get; set; }

		/// <summary>
		/// Gets or sets the filter technology command.
		/// </summary>
		/// <value>The filter technology command.</value>
		public ICommand FilterTechnologyCommand { get; set; }

		/// <summary>
		/// Gets or sets the product filter ribbon button command.
		/// </summary>
		/// <value>The product filter ribbon button command.</value>
		public ICommand ProductFilterRibbonBtnCommand { get; set; }

		/// <summary>
		/// Gets or sets the filter ribbon button selected command.
		/// </summary>
		public ICommand FilterRibbonBtnSelectedCommand { get; set; }

		/// <summary>
		/// Gets or sets the cancel ribbon btn selected command.
		/// </summary>
		public ICommand CancelRibbonBtnSelectedCommand { get; set; }

		/// <summary>
		/// Gets or sets the clear checkbox.
		/// </summary>
		/// <value>The clear checkbox.</value>
		public ICommand ClearCheckBoxCommond { get; set; }

		/// <summary>
		/// Gets or sets the product selected command.
		/// </summary>
		public ICommand SelectedProductCommand { get; set; }

		#endregion

		/// <summary>
		/// Initialize the ProductSearchViewModel
		/// </summary>
		public ProductSearchViewModel()
		{
			Initialize();
		}

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		public void Initialize()
		{
			ShowIndicater();

			this.ShowSearchBarCommand = new Command(this.OnClickSearch);
			this.HideSearchBarCommand = new Command(this.OnClickBackSearchButton);
			this.MarkFavCommand = new Command(this.OnClickMarkFav);
			this.MarkPOICommand = new Command(this.OnClickPOI);
			this.ShowSortCommand = new Command(this.OnClickProductSortBy);
			this.SortByAscendingCommand = new Command(this.ProductSortByAscending);
			this.SortByDescendingCommand = new Command(this.ProductSortByDescending);
			this.FilterSegmentCommand = new Command(this.OnClickFilterSegment);
			this.FilterTechnologyCommand = new Command(this.OnClickFilterTechnology);
			this.ClearCheckBoxCommond = new Command(this.ClearCheckBox);
			this.ProductFilterRibbonBtnCommand = new Command(this.OnclickProductFilterRibbonBtnAsync);
			this.FilterRibbonBtnSelectedCommand = new Command(this.OnClickFilterSelectedRibbonBtn);
			this.CancelRibbonBtnSelectedCommand = new Command(this.OnClickCancelSelectedFilterItem);
		}

		/// <summary>
		/// Attach the specified view.
		/// </summary>
		/// <param name="view">View.</param>
		public void Attach(IProductSearchView view)
		{
			View = view;

			ShowFilterSelectedItem = false;
			Searchlbl = string.Empty;
			if (ProductsList != null)
			{
				ProductsList.Clear();
			}
			if (Beforefilter != null)
			{
				Beforefilter.Clear();
			}
		}

		/// <summary>
		/// Selecteds the product.
		/// </summary>
		/// <param name="product">Product.</param>
		public void SelectedProduct(ProductsModel product)
		{
            AldaLinApplicationContext.Instance.UpdateProductDetails(product);

            View.NavigateToProductDetailView();
        }

		/// <summary>
		/// Ons the click filter selected ribbon button.
		/// </summary>
		async void OnClickFilterSelectedRibbonBtn()
		{
			ShowIndicater();

			View.ProductscrollUp();
			ShowProductFilter = false;
			ObservableCollection<ProductsModel> productlist = PreviousproductsList;
			FilterTypeList = new ObservableCollection<FilterType>(Beforefilter);
			ObservableCollection<ProductsModel> filterproductlist = new ObservableCollection<ProductsModel>();

            if (FilterTypeList.Count > 0)
            {
                if (productlist != null && productlist.Count > 0)
                {
                    foreach (var filtertype in FilterTypeList)
                    {
                        foreach (var product in productlist)
                        {
                            if (filtertype.type == (int)FilterTypeEnum.Segment) //segment
                            {
                                if (product.product.segment == filtertype.FilterName)
                                {
                                    filterproductlist.Add(product);
                                }
                            }
                            else if (filtertype.type == (int)FilterTypeEnum.Technology) //Technology
                            {
                                if (product.product.Technology == filtertype.FilterName)
                                {
                                    filterproductlist.Add(product);
                                }
                            }
                        }
                    }
                    ShowFilterSelectedItem = true;
                }
                else
                {
                    NoRecords = true;
                }
            }
            else
            {
                ShowFilterSelectedItem = false;
            }
			
			if (FilterTypeList.Count == 0)
			{
				ProductsList = new ObservableCollection<ProductsModel>(PreviousproductsList);
                NoRecords = PreviousproductsList.Count == 0;
			}
			else
			{
                if (filterproductlist != null && filterproductlist.Count > 0)
                {
                    ProductsList = new ObservableCollection<ProductsModel>(filterproductlist.Distinct());
                    NoRecords = false;
                }
                else
                {
                    NoRecords = true;
                }
			}
			HideIndicater();
		}

		/// <summary>
		/// Ons the click product filter ribbon button async.
		/// </summary>
		async void OnclickProductFilterRibbonBtnAsync()
		{
			ShowIndicater();

			this.ShowSortBy = false;
			ShowSegment = true;
			Showtechnology = false;
			List<SegmentType> list = await AldaLinApplicationContext.Instance.GetSegmentListAsyncResult();
			if (list != null && list.Count > 0)
			{
				this.Segmentlist = new ObservableCollection<SegmentType>(list);
			}

			List<TechnologyType> list1 = await AldaLinApplicationContext.Instance.GetTechnologyListAsyncResuly();
			if ((list1 != null && list1.Count > 0))
			{
				this.Technologylist = new ObservableCollection<TechnologyType>(list1);
			}

			ClearCheck();
			ShowProductFilter = true;
			HideIndicater();
		}

		/// <summary>
		/// Clears the checkbox.
		/// </summary>
		private void ClearCheckBox()
		{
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
		/// Clears the checkbox.
		/// </summary>
		private void ClearCheck()
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				if (Beforefilter == null || Beforefilter.Count == 0)
				{
					Technologylist?.ForEach(o => o.IsChecked = false);
					Segmentlist?.ForEach(o => o.IsChecked = false);
				}
			});
		}

		/// <summary>
		/// Ons the click filter technology.
		/// </summary>
		void OnClickFilterTechnology()
		{
			ShowSegment = false;
			Showtechnology = true;
		}

		/// <summary>
		/// Ons the click filter segment.
		/// </summary>
		void OnClickFilterSegment()
		{
			Showtechnology = false;
			ShowSegment = true;
		}

		/// <summary>
		/// Ons the click cancel selected item.
		/// </summary>
		/// <param name="obj">Object.</param>
		void OnClickCancelSelectedFilterItem(object obj)
		{
			View.ProductscrollUp();

			if (FilterTypeList != null && FilterTypeList.Count > 0)
			{
				ShowFilterSelectedItem = true;
			}
			else
			{
				ShowFilterSelectedItem = false;
			}

			ShowProductFilter = false;
			if (Technologylist != null)
			{
				Technologylist.ForEach(o => o.IsChecked = false);
			}
			if (Segmentlist != null)
			{
				Segmentlist.ForEach(o => o.IsChecked = false);
			}

			if (FilterTypeList != null && FilterTypeList.Count > 0)
			{
				Beforefilter = new ObservableCollection<FilterType>(FilterTypeList);
				foreach (var filtertype in FilterTypeList)
				{
					TechnologycheckboxTrueupdate(filtertype);
				}
			}
			else if(Beforefilter != null)
			{
				Beforefilter.Clear();
			}
		}

		/// <summary>
		/// Technologycheckboxes the true update.
		/// </summary>
		public void TechnologycheckboxTrueupdate(FilterType filterType)
		{
			if (filterType.type == (int)FilterTypeEnum.Segment)//segment
			{
				var segmentitem = Segmentlist.Where(x => x.segment == filterType.FilterName).Last();
				segmentitem.IsChecked = true;
				Segmentlist.Remove(segmentitem);
				Segmentlist.Add(segmentitem);
			}
			else if (filterType.type == (int)FilterTypeEnum.Technology)//Technology
			{
				var technologyitem = Technologylist.Where(x => x.technology == filterType.FilterName).Last();
				technologyitem.IsChecked = true;
				Technologylist.Remove(technologyitem);
				Technologylist.Add(technologyitem);
			}
		}

		/// <summary>
		/// Technologycheckboxes the true update.
		/// </summary>
		public void Technologycheckboxupdate(FilterType filterType)
		{
			if (filterType.type == (int)FilterTypeEnum.Segment)//segment
			{
				var segmentitem = Segmentlist.Where(x => x.segment == filterType.FilterName).Last();
				segmentitem.IsChecked = false;
				Segmentlist.Remove(segmentitem);
				Segmentlist.Add(segmentitem);
			}
			else if (filterType.type == (int)FilterTypeEnum.Technology)//Technology
			{
				var technologyitem = Technologylist.Where(x => x.technology == filterType.FilterName).Last();
				technologyitem.IsChecked = false;
				Technologylist.Remove(technologyitem);
				Technologylist.Add(technologyitem);
			}
		}

		/// <summary>
		/// Creates the token view.
		/// </summary>
		public void CreateTokenView(FilterType filterType)
		{
			if (filterType.IsChecked)
			{
				Beforefilter.Insert(0, filterType);
			}
			else
			{
				var selectitem = Beforefilter.Where(x => x.FilterName == filterType.FilterName).FirstOrDefault();
				Beforefilter.Remove(selectitem);
			}
		}

		/// <summary>
		/// Removes the filter selected.
		/// </summary>
		/// <param name="obj">The object.</param>
		public void RemoveSelectedFilter(object obj)
		{
			ShowIndicater();

			var value = (FilterType)obj;

			FilterTypeList.Remove(value);
			Technologycheckboxupdate(value);
			Beforefilter = new ObservableCollection<FilterType>(FilterTypeList);

			if (FilterTypeList.Count == 0)
            {
                ShowFilterSelectedItem = false;

                if (PreviousproductsList != null && PreviousproductsList.Count > 0)
                {
                    ProductsList = PreviousproductsList;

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
                    NoRecords = true;
                }
			}
			else
			{
				OnClickFilterSelectedRibbonBtn();
			}
			HideIndicater();
		}

		/// <summary>
		/// Mark POI Command (marvkpoientity).
		/// </summary>
		/// <param name="sender">Sender.</param>
		public async void OnClickPOI(object sender)
		{
			var entity = (ProductsModel)(sender as FFImageLoading.Forms.CachedImage).BindingContext;
			entity.IsVisibleIndicator = true;
			await AldaLinApplicationContext.Instance.OnClickMarkPOI(entity);
		}

		/// <summary>
		/// Mark Fav Command (markfavorite).
		/// </summary>
		/// <param name="sender">Sender.</param>
		public async void OnClickMarkFav(object sender)
		{
			var entity = (ProductsModel)(sender as FFImageLoading.Forms.CachedImage).BindingContext;
			entity.IsVisibleIndicator = true;
			await AldaLinApplicationContext.Instance.OnClickMarkFav(entity);
		}

		/// <summary>
		/// Initializes the view async.
		/// </summary>
		public async void InitializeViewAsync()
		{
			ClearFilter();

			Searchlbl = AldaLinApplicationContext.Instance.CurrentProductSearchvalue;
			GetRecentSearchList(Searchlbl);
			this.IsAscending = true;
			this.IsDescending = false;

			var productlist = await AldaLinApplicationContext.Instance.GetSearchedProductAsync(Searchlbl);
			if ((productlist != null && productlist.Count > 0))
			{
				this.ProductsList = new ObservableCollection<ProductsModel>(productlist);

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
				NoRecords = true;
				PreviousproductsList = new ObservableCollection<ProductsModel>();

				if (this.ProductsList != null)
				{
					this.ProductsList.Clear();
				}
			}
		}

		/// <summary>
		/// Ons the search button.
		/// </summary>
		void OnClickSearch()
		{
			this.ShowSearchBar = true;
			View.HideNavigationBar();
			SearchEntryText = string.Empty;
		}

		/// <summary>
		/// Ons the click back search button.
		/// </summary>
		public void OnClickBackSearchButton()
		{
			View.ShowNavigationBar();
			this.ShowSearchBar = false;
			SearchEntryText = string.Empty;
		}

		/// <summary>
		/// Navigates the product detail.
		/// </summary>
		public void NavigateProductDetail()
		{
			View.NavigateToProductDetailView();
		}

		/// <summary>
		/// Ons the click product sort by.
		/// </summary>
		public void OnClickProductSortBy()
		{
			ShowSortBy = ShowSortBy ? false : true;
		}

		/// <summary>
		/// Products the sort by ascending.
		/// </summary>
		private void ProductSortByAscending()
		{
			IsAscending = true;
			IsDescending = false;
			ShowIndicater();
			var orderedList = ProductsList.OrderBy(o => o.product.Description).ToList();
			ProductsList = new ObservableCollection<ProductsModel>(orderedList);
			PreviousproductsList = FilterTypeList != null && FilterTypeList.Count > 0 ? new ObservableCollection<ProductsModel>(PreviousproductsList.OrderBy(o => o.product.Description)) : ProductsList;
			ShowSortBy = false;
			HideIndicater();
		}

		/// <summary>
		/// Products the sort by descending.
		/// </summary>
		private void ProductSortByDescending()
		{
			IsAscending = false;
			IsDescending = true;
			ShowIndicater();
			var orderedList = ProductsList.OrderByDescending(o => o.product.Description).ToList();
			ProductsList = new ObservableCollection<ProductsModel>(orderedList);
			PreviousproductsList = FilterTypeList != null && FilterTypeList.Count > 0 ? new ObservableCollection<ProductsModel>(PreviousproductsList.OrderByDescending(o => o.product.Description)) : ProductsList;
			ShowSortBy = false;
			HideIndicater();
		}

		/// <summary>
		/// Clears the filter.
		/// </summary>
		public void ClearFilter()
		{
			ShowFilterSelectedItem = false;
			ShowProductFilter = false;
			if (FilterTypeList != null)
			{
				filterTypeList.Clear();
			}
			if (Technologylist != null)
			{
				Technologylist.ForEach(o => o.IsChecked = false);
			}
			if (Segmentlist != null)
			{
				Segmentlist.ForEach(o => o.IsChecked = false);
			}
			if (Beforefilter != null)
			{
				Beforefilter.Clear();
			}
		} 
		#region "Interface method to be implemented by the client"

		/// <summary>
		/// Interface to the client view
		/// </summary>
		public interface IProductSearchView
		{
			/// <summary>
			/// Hides the navigation bar.
			/// </summary>
			void HideNavigationBar();
			/// <summary>
			/// Shows the navigation bar.
			/// </summary>
			void ShowNavigationBar();

			/// <summary>
			/// Navigates to product detail view.
			/// </summary>
			void NavigateToProductDetailView();

			/// <summary>
			/// Productscrolls the up.
			/// </summary>
			void ProductscrollUp();
		}

		#endregion
	}
}
