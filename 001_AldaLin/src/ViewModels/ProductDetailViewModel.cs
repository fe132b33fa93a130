/*
 * Serves a product detail screen. It takes the product currently held by the shared application
 * context, loads products related to it by name, and offers commands that open the product's
 * website or video link, or pass the product to the context's mark-favourite and mark-POI
 * handlers. InitializeView must run GetProductDetail before LoadProductsAsync, because the
 * related-product lookup reads ProductDetail.product.name. A view must be attached through Attach
 * before the link commands run, since they report problems through it.
 */
using AldaLin.AppServices;
using AldaLin.DataLayer.Services;
using AldaLin.Models;
using AldaLin.ViewModels.Base;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AldaLin.ViewModels
{
    public class ProductDetailViewModel : BaseViewModel
    {
		/// <summary>
		/// Set only by Attach; the website and video commands call ShowAlertMessageAsync on it.
		/// </summary>
		IProductDetailView View;

		/// <summary>
		/// Cleared at the start of InitializeView and set by LoadProductsAsync when the
		/// related-product lookup returns nothing.
		/// </summary>
		bool noRecords;

		public void Attach(IProductDetailView view)
		{
			View = view;
		}
		
		/// <summary>
		/// Set to true only after the website URI has been passed to Device.OpenUri; nothing in
		/// this class sets it back to false.
		/// </summary>
		bool learnMoreNavigated;
		RelatedProductService productsService;

		ObservableCollection<ProductsModel> productsList { get; set; }
		public ObservableCollection<ProductsModel> ProductsList
		{
			get { return productsList; }
			set
			{
				productsList = value;
				this.RaisePropertyChanged("ProductsList");
			}
		}

		ProductsModel productDetail { get; set; }
		public ProductsModel ProductDetail
		{
			get { return productDetail; }
			set
			{
				productDetail = value;
				this.RaisePropertyChanged("ProductDetail");
			}
		}

		bool showRelatedProductIndicator { get; set; }
		public bool ShowRelatedProductIndicator
		{
			get { return showRelatedProductIndicator; }
			set
			{
				showRelatedProductIndicator = value;
				this.RaisePropertyChanged("ShowRelatedProductIndicator");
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

        public bool LearnMoreNavigated
		{
			get { return learnMoreNavigated; }
			set { learnMoreNavigated = value;
				this.RaisePropertyChanged("LearnMoreNavigated");
			}
		}

		/// <summary>
		/// Gets or sets the Mark Favourite Command.
		/// </summary>
		public ICommand MarkFavCommand { get; set; }
		/// <summary>
		/// Gets or sets the Mark POI Command.
		/// </summary>
		public ICommand MarkPOICommand { get; set; }

		public ICommand ShowProductImageCommand { get; set; }

		public ICommand ShowProductVideoLinkCommand { get; set; }

		public ICommand LearnMoreAboutproductCommand { get; set; }

		/// <summary>
		/// initialize command.
		/// </summary>
		public ProductDetailViewModel()
		{
			// Mark Favourite Command.
			MarkFavCommand = new Command(OnClickMarkFav);

			// Mark POI Command.
			MarkPOICommand = new Command(OnClickPOI);

			ShowProductImageCommand = new Command(ShowProductImage);

			ShowProductVideoLinkCommand = new Command(ShowProductVideoLink);

			LearnMoreAboutproductCommand = new Command(LearnMoreAboutproductAsync);
		}

		public async Task InitializeView()
		{
            // Reset first so that a true value left from an earlier load with no results does not
            // carry over.
            NoRecords = false;

            // Must come before the load, which reads the product name from ProductDetail.
            GetProductDetail();
			await LoadProductsAsync();
		}

		/// <summary>
		/// Has three outcomes. A well-formed absolute URL opens on the device and sets
		/// LearnMoreNavigated. A non-empty value that is not absolute, such as one lacking a
		/// scheme, is shown as the alert text itself. A null or empty value shows a fixed
		/// not-available message.
		/// </summary>
		void LearnMoreAboutproductAsync(object obj)
		{
			if(!string.IsNullOrEmpty(ProductDetail.product.webSiteUrl))
			{
				if(Uri.IsWellFormedUriString(ProductDetail.product.webSiteUrl,UriKind.Absolute))
				{
					Device.OpenUri(new Uri(ProductDetail.product.webSiteUrl));
					LearnMoreNavigated = true;
					return;
				}
				
				// Not awaited, so the method returns right after requesting the alert.
				View.ShowAlertMessageAsync(ProductDetail.product.webSiteUrl);
				return;
			}
            
			 View.ShowAlertMessageAsync("Not avialble");
		}

		/// <summary>
		/// Applies the same three-way check as the website command to the video field, but leaves
		/// LearnMoreNavigated untouched.
		/// </summary>
		void ShowProductVideoLink(object obj)
		{
			if(!string.IsNullOrEmpty(ProductDetail.product.video))
			{
				if (Uri.IsWellFormedUriString(ProductDetail.product.video, UriKind.Absolute))
				{
					Device.OpenUri(new Uri(ProductDetail.product.video));
					return;
				}

				View.ShowAlertMessageAsync(ProductDetail.product.video);
				return;
			}

                View.ShowAlertMessageAsync("Video is not available");
		}

		void ShowProductImage(object obj)
		{


		}

		public void GetProductDetail()
        {
            // Reads whatever product the shared application context holds when this runs.
            ProductDetail = AldaLinApplicationContext.Instance.ProductDetails;
        }

        /// <summary>
        /// Keeps the indicator on during the lookup and creates a new service on every call. A null
        /// or empty result still assigns an empty collection, never null, and sets NoRecords.
        /// </summary>
        public async Task LoadProductsAsync()
        {
            ShowRelatedProductIndicator = true;

            productsService = new RelatedProductService();

            var relatedProducts = await productsService.GetRelatedProducts(ProductDetail.product.name);

            if (relatedProducts != null && relatedProducts.Count > 0)
            {
                ProductsList = new ObservableCollection<ProductsModel>(relatedProducts);
			}
			else
            {
                NoRecords = true;
                ProductsList = new ObservableCollection<ProductsModel>();
            }
			

			ShowRelatedProductIndicator = false;
		}

		/// <summary>
		/// Mark POI Command (marvkpoientity).
		/// </summary>
		/// <param name="sender">Sender.</param>
		public async void OnClickPOI(object sender)
		{
			// The indicator calls bracket the awaited context call, so the busy state lasts until
			// marking finishes.
			ShowIndicater();

			var entity = ProductDetail;
			entity.IsVisibleIndicator = true;
			await AldaLinApplicationContext.Instance.OnClickMarkPOI(entity);

			HideIndicater();
		}

		/// <summary>
		/// Mark Fav Command (markfavorite).
		/// </summary>
		/// <param name="sender">Sender.</param>
		public async void OnClickMarkFav(object sender)
		{
			ShowIndicater();

			var entity = ProductDetail;
			ProductDetail.IsVisibleIndicator = true;
			await AldaLinApplicationContext.Instance.OnClickMarkFav(entity);

			HideIndicater();

		}

		/// <summary>
		/// Interface to the client view
		/// </summary>
		public interface IProductDetailView
		{
			/// <summary>
			/// Shows the alert message.
			/// </summary>
			void ShowAlertMessageAsync(string Msg);
		}
	}
}
