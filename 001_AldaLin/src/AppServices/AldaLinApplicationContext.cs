/*
 * Holds app-wide state behind a lazily created shared instance and wraps the product, filter and
 * favourite services that pages call. Product search fetches from ProductsService and stores both
 * the text and the list. A later search that extends that text is answered by filtering the stored
 * list locally. Technology and segment lists are fetched into two separate pairs of caches and
 * reused while non-empty. The toggle methods flip favourite and POI flags through
 * MarkUnmarkFavPOIServices, and OnScheduleClick turns a request's time window into local break
 * notifications through the static notificationManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AldaLin.DataLayer.Services;
using AldaLin.Interfaces;
using AldaLin.Models;
using Xamarin.Forms;
namespace AldaLin.AppServices
{
    public class AldaLinApplicationContext
    {
        /// <summary>
        /// One service object serves all four mark and unmark wrappers for the life of this
        /// context.
        /// </summary>
        MarkUnmarkFavPOIServices markUnmarkFavPOIServices = new MarkUnmarkFavPOIServices();
        public AldaLinApplicationContext() { }
        private static AldaLinApplicationContext instance = null;
        /// <summary>
        /// Created on first read and kept after that; the public constructor still allows separate
        /// objects that do not share this state.
        /// </summary>
        public static AldaLinApplicationContext Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AldaLinApplicationContext();
                }
                return instance;
            }
        }
        public bool IsOnceRecommendedVisible { get; set; }
        public bool AllMandatoryVideosWatched { get; set; }
        public bool AppResumed;
        private ProductsService productsService;
        private FilterService filterService;
        /// <summary>
        /// Static and assigned from outside; OnScheduleClick calls it with no null check, so it
        /// must be set before that method runs.
        /// </summary>
        public static INotificationManager notificationManager;
        //Added for search result
        public List<ProductsModel> SearchedProductList { get; set; }
        public List<TechnologyType> TechnologyList { get; set; }
        public List<SegmentType> SegmentList { get; set; }
        public List<TechnologyType> TechnologyListSearchResult { get; set; }
        public List<SegmentType> SegmentListSearchResult { get; set; }
        /// <summary>
        /// Shared static source and token; GenerateNewCancellationToken swaps both.
        /// </summary>
        public static CancellationTokenSource cts = new CancellationTokenSource();
        public static CancellationToken cancellationtoken = cts.Token;
        public static int notificationNumber = 0;
        public bool hasNavigatedBackFromPDP;
        public bool hasNavigatedFromLandingPage;
        public bool hasNavigatedFromExpertProfile;
        public List<ProductsModel> Products { get; set; }
        public ProductsModel ProductDetails { get; set; }
        public string previousProductSearchvalue { get; set; }
        public string CurrentProductSearchvalue { get; set; }
        public string LabRequestId { get; set; }
        public bool serviceAlertPopup;
        public bool IsNavigatedtoPDP;
        /// <summary>
        /// Replaces the source and its token together so they stay paired. Code that copied the old
        /// token earlier keeps it, and the old source is not cancelled here.
        /// </summary>
        public static void GenerateNewCancellationToken()
        {
            cts = new CancellationTokenSource();
            cancellationtoken = cts.Token;
        }
        public void UpdatePreviousProduct(List<ProductsModel> products)
        {
            Products = products;
        }
        public void UpdateProductDetails(ProductsModel product)
        {
            ProductDetails = product;
        }


        /// <summary>
        /// Returns products for the search text, reusing the last fetch where it can. The result is
        /// null when a text was saved and the new text is null or empty, or when an
        /// ArgumentOutOfRangeException is thrown.
        /// </summary>
        public async Task<List<ProductsModel>> GetSearchedProductAsync(String searchProductText)
        {

            try
            {


                // With no saved text, the first search always goes to the service.
                if (previousProductSearchvalue != null)
                {
                    if (String.IsNullOrEmpty(searchProductText))
                    {
                        // An empty search returns null but leaves the saved text and the cached
                        // list in place for the next search.
                        return null;
                    }
                    else
                    {

                        // The new text is compared, case-insensitively, with the saved text of
                        // the last fetch. A new text that starts with it filters the cached list
                        // locally and makes no service call. For example, after "pip" loads
                        // from the service, "pipette" filters that cache.
                        if (searchProductText.StartsWith(previousProductSearchvalue, StringComparison.OrdinalIgnoreCase))
                        {
                            if (SearchedProductList != null && SearchedProductList.Count != 0)
                            {

                                // An item matches when the text occurs in its catalogue number,
                                // description or any of the three keywords, with both sides
                                // upper-cased. A new list is returned, so the cache keeps the
                                // wider result for the next, narrower search.
                                return SearchedProductList.FindAll(o => o.product.catalogueNo.ToUpper().Contains(searchProductText.ToUpper())
                             || o.product.Description.ToUpper().Contains(searchProductText.ToUpper())
                             || o.product.keyword1.ToUpper().Contains(searchProductText.ToUpper())
                             || o.product.keyword2.ToUpper().Contains(searchProductText.ToUpper())
                             || o.product.keyword3.ToUpper().Contains(searchProductText.ToUpper())).ToList();

                            }
                            else
                            {
                                // A null or empty cache is returned as it is and is not fetched
                                // again. The saved text still matches, so later searches that
                                // start with it also get this empty result.
                                return SearchedProductList;
                            }


                        }
                        else
                        {
                            // The fetched text is saved, so longer searches that start with it
                            // reuse the list fetched here.
                            previousProductSearchvalue = searchProductText;

                            return await GetProductListAsync(searchProductText);
                        }

                    }
                }
                else
                {
                    previousProductSearchvalue = searchProductText;

                    return await GetProductListAsync(searchProductText);
                }


            }
            catch (ArgumentOutOfRangeException)
            {
                // Only this exception is turned into a null result; other exceptions from the
                // service reach the caller.
                return null;
            }


        }

        /// <summary>
        /// Calls the service on each call with a fresh ProductsService; a null text is passed
        /// through as it is.
        /// </summary>
        public async Task<List<ProductsModel>> GetProductListAsync(String searchProductText = null)
        {
            productsService = new ProductsService();
            var products = await productsService.GetProducts(searchProductText);

            // The cache is overwritten on every fetch. GetSearchedProductAsync later filters this
            // list when the next search starts with the saved text.
            SearchedProductList = products;
            return products;
        }



        /// <summary>
        /// Serves the cached list once it holds items. A null or empty result from the service is
        /// stored, but it is fetched again on the next call.
        /// </summary>
        public async Task<List<TechnologyType>> GetTechnologyListAsync()
        {
            if (TechnologyList != null && TechnologyList.Count != 0)
            {
                return TechnologyList;
            }
            else
            {
                filterService = new FilterService();
                var filterData = await filterService.GetTechnologyList();
                TechnologyList = filterData;
                return filterData;
            }
        }

        public async Task<List<SegmentType>> GetSegmentListAsync()
        {

            if (SegmentList != null && SegmentList.Count != 0)
            {
                return SegmentList;
            }
            else
            {
                filterService = new FilterService();
                var filterData = await filterService.GetSegementList();
                SegmentList = filterData;
                return filterData;
            }
        }

        /// <summary>
        /// Same pattern as GetTechnologyListAsync but fills TechnologyListSearchResult, so the two
        /// caches load and hold their lists separately even though both come from the same service
        /// call.
        /// </summary>
        public async Task<List<TechnologyType>> GetTechnologyListAsyncResuly()
        {
            if (TechnologyListSearchResult != null && TechnologyListSearchResult.Count != 0)
            {
                return TechnologyListSearchResult;
            }
            else
            {
                filterService = new FilterService();
                var filterData = await filterService.GetTechnologyList();
                TechnologyListSearchResult = filterData;
                return filterData;
            }
        }

        /// <summary>
        /// Segment counterpart of GetTechnologyListAsyncResuly, kept apart from SegmentList in the
        /// same way.
        /// </summary>
        public async Task<List<SegmentType>> GetSegmentListAsyncResult()
        {

            if (SegmentListSearchResult != null && SegmentListSearchResult.Count != 0)
            {
                return SegmentListSearchResult;
            }
            else
            {
                filterService = new FilterService();
                var filterData = await filterService.GetSegementList();
                SegmentListSearchResult = filterData;
                return filterData;
            }
        }

        /// <summary>
        /// Flips favourite state. An isFav of "1" means marked, so it unmarks; any other value
        /// marks. The busy indicator is hidden after the call either way. The flag and heart image
        /// change only when the service returns true, so a failed call leaves the item as it was.
        /// </summary>
        public async Task OnClickMarkFav(ProductsModel data)
        {
            FavouriteModel favModel = new FavouriteModel();
            favModel.product = data.product;
            favModel.name = data.product.name;
            if (data.isFav == "1")
            {
                var isUnMarked = await UnMarkFav(favModel);
                data.IsVisibleIndicator = false;
                if (isUnMarked)
                {
                    data.isFav = "0";
                    data.FavPicture = ImageSource.FromFile("WhiteHeartShape.png");
                }
            }
            else
            {
                var isMarked = await MarkFav(favModel);
                data.IsVisibleIndicator = false;
                if (isMarked)
                {
                    data.isFav = "1";
                    data.FavPicture = ImageSource.FromFile("HeartShape.png");
                }
            }
        }

        /// <summary>
        /// Same toggle as OnClickMarkFav, applied to the POI flag and using the star images.
        /// </summary>
        public async Task OnClickMarkPOI(ProductsModel data)
        {
            FavouriteModel favModel = new FavouriteModel();
            favModel.product = data.product;
            favModel.name = data.product.name;
            if (data.isPoi == "1")
            {
                var isUnMarked = await UnMarkPOI(favModel);
                data.IsVisibleIndicator = false;
                if (isUnMarked)
                {
                    data.isPoi = "0";
                    data.InterestPicture = ImageSource.FromFile("WhiteStar.png");
                }
            }
            else
            {
                var isMarked = await MarkPOI(favModel);
                data.IsVisibleIndicator = false;
                if (isMarked)
                {
                    data.isPoi = "1";
                    data.InterestPicture = ImageSource.FromFile("Star.png");
                }
            }
        }

        /// <summary>
        /// PEntityModel version of the favourite toggle; the product comes from data.PEntity and
        /// the flag is IsFav.
        /// </summary>
        public async Task OnClickMarkFavPEntity(PEntityModel data)
        {
            FavouriteModel favModel = new FavouriteModel();
            favModel.product = data.PEntity.product;
            favModel.name = data.PEntity.product.name;
            if (data.IsFav == "1")
            {
                var isUnMarked = await UnMarkFav(favModel);
                data.IsVisibleIndicator = false;
                if (isUnMarked)
                {
                    data.IsFav = "0";
                    data.FavPicture = ImageSource.FromFile("WhiteHeartShape.png");
                }
            }
            else
            {
                var isMarked = await MarkFav(favModel);
                data.IsVisibleIndicator = false;
                if (isMarked)
                {
                    data.IsFav = "1";
                    data.FavPicture = ImageSource.FromFile("HeartShape.png");
                }
            }
        }

        /// <summary>
        /// PEntityModel version of the POI toggle, reading and writing IsPoi.
        /// </summary>
        public async Task OnClickMarkPOIPEntity(PEntityModel data)
        {
            FavouriteModel favModel = new FavouriteModel();
            favModel.product = data.PEntity.product;
            favModel.name = data.PEntity.product.name;
            if (data.IsPoi == "1")
            {
                var isUnMarked = await UnMarkPOI(favModel);
                data.IsVisibleIndicator = false;
                if (isUnMarked)
                {
                    data.IsPoi = "0";
                    data.InterestPicture = ImageSource.FromFile("WhiteStar.png");
                }
            }
            else
            {
                var isMarked = await MarkPOI(favModel);
                data.IsVisibleIndicator = false;
                if (isMarked)
                {
                    data.IsPoi = "1";
                    data.InterestPicture = ImageSource.FromFile("Star.png");
                }
            }
        }

        /// <summary>
        /// These wrappers return the service's success flag unchanged; the toggle methods decide
        /// the UI update from it.
        /// </summary>
        public async Task<bool> MarkFav(FavouriteModel favouriteModel)
        {
            return await markUnmarkFavPOIServices.MarkFav(favouriteModel);

        }

        public async Task<bool> UnMarkFav(FavouriteModel favouriteModel)
        {
            return await markUnmarkFavPOIServices.UnMarkFav(favouriteModel);
        }

        public async Task<bool> MarkPOI(FavouriteModel favouriteModel)
        {
            return await markUnmarkFavPOIServices.MarkPOI(favouriteModel);
        }

        public async Task<bool> UnMarkPOI(FavouriteModel favouriteModel)
        {
            return await markUnmarkFavPOIServices.UnMarkPOI(favouriteModel);
        }

        /// <summary>
        /// Schedules up to three refreshment-break notifications, at 2, 4 and 6 hours after the
        /// request start.
        /// </summary>
        public void OnScheduleClick(AddressInfoModel model)
        {
            // Hours covered by breaks. It stays 6 when the end date is not today, or when the end
            // time is not after the start time.
            int count = 6;
            var days = (model.RequestEndDate.Date - DateTime.Now.Date).Days;
            if (days == 0)
            {
                // Same-day requests get fewer breaks the shorter they are. Over 6 hours gives 6
                // (three breaks), over 4 gives 4 (two) and over 2 gives 2 (one). 2 hours or less
                // gives 0, so the loop does not run. For example, 09:00 to 14:00 is 5 hours,
                // giving count 4 and breaks at 11:00 and 13:00.
                var totalHours = model.RequestEndTime - model.RequestStartTime;
                if (totalHours.TotalHours > 0)
                {
                    if (totalHours.TotalHours > 6)
                    {
                        count = 6;
                    }
                    else if (totalHours.TotalHours > 4)
                    {
                        count = 4;
                    }
                    else if (totalHours.TotalHours > 2)
                    {
                        count = 2;
                    }
                    else
                    {
                        count = 0;
                    }
                }
            }
            for (int Count = 2; Count <= count; Count = Count + 2)
            {
                string title = "Refreshment Break";
                // The break end shown to the user is start plus Count hours and 20 minutes; a
                // 09:00 start with Count 2 gives 11:20 AM.
                var time = (model.RequestStartTime + new TimeSpan(Count, 20, 0)).ToString("hh:mm tt");
                string message = "Your refreshment break has begun and ends by " + time + ". Refreshments are available at the Cafeteria.";
                // Formatting and then parsing the start time keeps only its time of day. The delay
                // is therefore measured from the current time of day, and the request date plays
                // no part.
                var converted24HTime = Convert.ToDateTime(model.RequestStartTime.ToString("HH:mm:ss"));
                var diffTime = converted24HTime.TimeOfDay.Subtract(DateTime.Now.TimeOfDay);
                // Delay in seconds until start plus Count hours. With a 09:00 start and 08:30 now,
                // diffTime is 1800 seconds, and Count 2 gives 1800 + 7200 = 9000, which is 11:00.
                var diffTimeSeconds = diffTime.TotalSeconds + (Count * 60 * 60);
                // A break whose time has already passed today gets no notification.
                if (diffTimeSeconds > 0)
                    notificationManager.ScheduleNotification(title, message, diffTimeSeconds);
            }
        }
    }
}
