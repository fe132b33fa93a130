/*
 * Drives the home page. It loads the visit cards from ExpandablevCardViewService, decides from the
 * user type and mandatory-video status which pop-up to show, and arms check-in on each card.
 * GetRecentVisitData is the main path: for each card it may call GetRecommendedProductAsync and
 * Initialize, and it writes the shared flags AllMandatoryVideosWatched and
 * IsOnceRecommendedVisible on AldaLinApplicationContext before calling EnableCheckInTimer.
 * Favourite and point-of-interest taps are handed to the application context. Search and product
 * navigation go through the IHomePageView passed to Attach.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AldaLin.AppServices;
using AldaLin.DataLayer.ServiceModel;
using AldaLin.DataLayer.Services;
using AldaLin.Interfaces;
using AldaLin.Models;
using AldaLin.ViewModels.Base;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace AldaLin.ViewModels
{
    public class HomePageViewModel : BaseViewModel
    {
        private ProductsService productsService;
        IHomePageView View;
        bool recommendedProductPopUp;
        bool welcomePopUp;
        bool expertTile;
        bool instructionPopUp;
        bool agendaPopUp;
        string userName;
        string country;
        public IConnectivity Connectivity;
        IConnectivity connectionWrapper;
        /// <summary>
        /// Stores the view and runs InitializeView. This must happen before any search or
        /// navigation method, since they all call View.
        /// </summary>
        public void Attach(IHomePageView view)
        {
            View = view;
            InitializeView();
        }

        ObservableCollection<ExpandableCardsviewModel> homeExtendedCardsview;
        public ObservableCollection<ExpandableCardsviewModel> HomeExtendedCardsview
        {
            get => homeExtendedCardsview;
            set
            {
                homeExtendedCardsview = value;
                RaisePropertyChanged(nameof(HomeExtendedCardsview));
            }
        }

        ObservableCollection<PEntityModel> recommendedproductsList;
        public ObservableCollection<PEntityModel> RecommendedproductsList
        {
            get => recommendedproductsList;
            set
            {
                recommendedproductsList = value;
                RaisePropertyChanged(nameof(RecommendedproductsList));
            }
        }
        ObservableCollection<AgendaList> agendaList;
        public ObservableCollection<AgendaList> AgendaList
        {
            get => agendaList;
            set
            {
                agendaList = value;
                RaisePropertyChanged(nameof(AgendaList));
            }
        }
        public bool RecommendedProductPopUp
        {
            get { return recommendedProductPopUp; }
            set
            {
                recommendedProductPopUp = value;

                RaisePropertyChanged(nameof(RecommendedProductPopUp));
            }
        }
        public bool WelcomePopUp
        {
            get { return welcomePopUp; }
            set
            {
                welcomePopUp = value;
                RaisePropertyChanged(nameof(WelcomePopUp));
            }
        }
        public bool ExpertTile
        {
            get { return expertTile; }
            set
            {
                expertTile = value;
                RaisePropertyChanged(nameof(ExpertTile));
            }
        }
        public bool InstructionPopUp
        {
            get { return instructionPopUp; }
            set
            {
                instructionPopUp = value;
                RaisePropertyChanged(nameof(InstructionPopUp));
            }
        }
        public bool AgendaPopUp
        {
            get { return agendaPopUp; }
            set
            {
                agendaPopUp = value;
                RaisePropertyChanged(nameof(AgendaPopUp));
            }
        }
        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                RaisePropertyChanged(nameof(UserName));
            }
        }
        public string Country
        {
            get { return country; }
            set
            {
                country = value;
                RaisePropertyChanged(nameof(Country));
            }
        }

        public ICommand MarkFavCommandFromPEntity { get; set; }
        public ICommand MarkPOICommandFromPEntity { get; set; }
        public ICommand SkipInstructionCommand { get; set; }       
        public ICommand SkipRecommendedCommand { get; set; }
        public ICommand ShowSearchBarCommand { get; set; }
        public ICommand HideSearchBarCommand { get; set; }
        public bool Connected { get; private set; }
        /// <summary>
        /// Starts at 0.5. GetRecentVisitData sets it to 1 when videos count as watched or the list
        /// is empty, and to 0.5 otherwise.
        /// </summary>
        private double cardOpacity = 0.5;
        public double CardOpacity
        {
            get => cardOpacity;
            set
            {
                cardOpacity = value;
                RaisePropertyChanged(nameof(CardOpacity));
            }
        }

        readonly ExpandablevCardViewService service = new ExpandablevCardViewService();

        /// <summary>
        /// Wires each command to its handler. The search commands take no parameter, while the mark
        /// commands receive the tapped image as their parameter.
        /// </summary>
        public HomePageViewModel()
        {          
            SkipInstructionCommand = new Command(OnClickSkipInstructionProducts);
            SkipRecommendedCommand = new Command(OnClickSkipRecommendedProducts);
            ShowSearchBarCommand = new Command(OnClickSearch);
            HideSearchBarCommand = new Command(OnClickBackSearchButton);
            MarkFavCommandFromPEntity = new  Command(OnClickMarkFav);
            MarkPOICommandFromPEntity = new  Command(OnClickMarkPOI);
        }

        /// <summary>
        /// Expects the command parameter to be a CachedImage bound to a PEntityModel. It turns on
        /// the model's busy indicator, then hands the model to the application context, which does
        /// the marking.
        /// </summary>
        public async void OnClickMarkFav(object sender)
        {
            var image = sender as FFImageLoading.Forms.CachedImage;
            var model = (PEntityModel)image.BindingContext;
            model.IsVisibleIndicator = true;
            await AldaLinApplicationContext.Instance.OnClickMarkFavPEntity(model);
        }

        /// <summary>
        /// Same flow as OnClickMarkFav, but for the point-of-interest mark.
        /// </summary>
        public async void OnClickMarkPOI(object sender)
        {
            var image = sender as FFImageLoading.Forms.CachedImage;
            var model = (PEntityModel)image.BindingContext;
            model.IsVisibleIndicator = true;
            await AldaLinApplicationContext.Instance.OnClickMarkPOIPEntity(model);
        }

        /// <summary>
        /// Enables check-in at once when the visit starts within 30 minutes and all mandatory
        /// videos are watched. A visit that has already started also passes, because its span is
        /// negative. Otherwise, unless check-in is already enabled, it polls once a minute.
        /// </summary>
        private void EnableCheckInTimer(ExpandableCardsviewModel data)
        {
            DateTime scheduleddatetime = data.AddressInfo.FullDateTime;
            TimeSpan timespan = scheduleddatetime.Subtract(DateTime.Now);
            if (timespan <= TimeSpan.FromMinutes(30) && AldaLinApplicationContext.Instance.AllMandatoryVideosWatched
            )
            {
                data.IsEnabledCheckIn = true;
            }
            else if (!data.IsEnabledCheckIn)
            {
                // Returning false from the callback stops the timer and returning true keeps it
                // running, so it repeats until the condition holds. Example: for a visit at 10:00
                // first checked at 9:00, the span is 60 minutes. The first poll that sees 31
                // minutes or less with videos watched sets IsEnabledCheckIn.
                Device.StartTimer(TimeSpan.FromMinutes(1), () =>
                {
                    if (scheduleddatetime.Subtract(DateTime.Now) <= TimeSpan.FromMinutes(31)
                        && AldaLinApplicationContext.Instance.AllMandatoryVideosWatched)
                    {
                        data.IsEnabledCheckIn = true;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                });
            }
        }

        /// <summary>
        /// Builds the home card list. A null or empty result marks videos as watched, sets full
        /// opacity and publishes an empty collection. The shared flags, CardOpacity, UserName,
        /// Country and AgendaList are overwritten on every pass, so with several cards the last
        /// card decides them.
        /// </summary>
        public async Task GetRecentVisitData()
        {
            ObservableCollection<ExpandableCardsviewModel> homeList = new ObservableCollection<ExpandableCardsviewModel>();
            var list = await service.GetHomeList();
            if (list!=null && list.Count != 0)
            {
                homeList = new ObservableCollection<ExpandableCardsviewModel>(list);
                //set the Mandatory Video Status
                foreach (var item in homeList)
                {
                    //means this is a expert user
                    if (UserContext.Instance.GetIsExpert())
                    {
                        // IsOnceRecommendedVisible limits the recommended pop-up to one showing.
                        // Initialize sets the flag, so later cards and later calls skip this
                        // block.
                        if (!AldaLinApplicationContext.Instance.IsOnceRecommendedVisible)
                        {
                            await GetRecommendedProductAsync();
                            // Initialize runs only when recommended products came back. Otherwise
                            // the flag stays false and the next card tries the fetch again.
                            if (RecommendedproductsList != null && RecommendedproductsList.Count != 0)
                            {
                                await Initialize();
                            }
                        }

                        AldaLinApplicationContext.Instance.AllMandatoryVideosWatched = true;
                        item.IsEnabledAgenda = true;
                        CardOpacity = 1;
                    }
                    //means this is a normal user
                    else if (item.MandatoryVideosCompletedStatus)
                    {
                        if (!AldaLinApplicationContext.Instance.IsOnceRecommendedVisible)
                        {
                            await GetRecommendedProductAsync();
                            if (RecommendedproductsList != null && RecommendedproductsList.Count != 0)
                            {
                                await Initialize();
                            }
                        }

                        AldaLinApplicationContext.Instance.AllMandatoryVideosWatched = true;
                        CardOpacity = 1;
                    }
                    else
                    {
                        // Incomplete videos show the instruction pop-up instead. This branch still
                        // sets the once flag, so later calls skip the recommended pop-up while the
                        // flag stays set.
                        if (!AldaLinApplicationContext.Instance.IsOnceRecommendedVisible)
                        {
                            InstructionPopUp = true;
                            AldaLinApplicationContext.Instance.IsOnceRecommendedVisible = true;
                        }

                        AldaLinApplicationContext.Instance.AllMandatoryVideosWatched = false;
                        CardOpacity = 0.5;
                    }

                    item.LeftBtnName = "View Agenda";
                    item.RightBtnName = "Directions";
                    UserName = UserContext.Instance.GetIsExpert() ? UserContext.Instance.GetExpertUeserDetail().Name : UserContext.Instance.GetUeserDetail().userName;

                    Country = item.AddressInfo.SiteLocation;

                    AgendaList = new ObservableCollection<AgendaList>(item.AgendaList);
                    // Called only after AllMandatoryVideosWatched is set for this card, because
                    // EnableCheckInTimer reads that flag.
                    EnableCheckInTimer(item);
                    if (item.IsCheckedIn)
                    {
                        // Schedules the check-in notification at most once per day. It fires when
                        // the stored trigger date is not today or no trigger is recorded. Example:
                        // a trigger date of yesterday gives span.Days of -1, so it fires and
                        // stores today's date.
                        var span = UserContext.Instance.GetTriggerDate().Date.Subtract(DateTime.Now.Date);
                        if (span.Days != 0 || UserContext.Instance.GetIsNotifiationTriggered() == false)
                        {
                            AldaLinApplicationContext.Instance.OnScheduleClick(item.AddressInfo);
                            UserContext.Instance.UpdateIsNotifiationTriggered(true);
                            UserContext.Instance.UpdateTriggerDate(DateTime.Now.Date);
                        }
                    }
                }
            }
            else
            {
                AldaLinApplicationContext.Instance.AllMandatoryVideosWatched = true;
                CardOpacity = 1;
            }
            // Assigned once at the end, so the view rebinds to the finished list.
            HomeExtendedCardsview = homeList;
        }
        /// <summary>
        /// Shows the recommended pop-up and sets the once flag that GetRecentVisitData checks.
        /// </summary>
        public async Task Initialize()
        {
            RecommendedProductPopUp = true;
            AldaLinApplicationContext.Instance.IsOnceRecommendedVisible = true;
        }
        void OnClickSkipInstructionProducts(object obj)
        {
            InstructionPopUp = false;
        }
        void OnClickSkipRecommendedProducts(object obj)
        {
            RecommendedProductPopUp = false;
        }
        public void InitializeView()
        {
        }

        /// <summary>
        /// Replaces RecommendedproductsList only when the service returns items. A null or empty
        /// result leaves the previous collection in place.
        /// </summary>
        public async Task GetRecommendedProductAsync()
        {
            productsService = new ProductsService();
            List<PEntityModel> list = await productsService.GetRecommendedList();
            if (list!=null && list.Count != 0)
            {
                RecommendedproductsList = new ObservableCollection<PEntityModel>(list);
            }
        }

        /// <summary>
        /// Hides the navigation bar, clears the search text and shows the search bar.
        /// OnClickBackSearchButton reverses these steps.
        /// </summary>
        private void OnClickSearch()
        {
            View.HideNavigationBar();
            SearchEntryText = string.Empty;
            ShowSearchBar = true;
        }

        public void OnClickBackSearchButton()
        {
            View.ShowNavigationBar();
            ShowSearchBar = false;
            SearchEntryText = string.Empty;
        }

        public void NavigateProductSearch()
        {
            View.NavigateProductSearch();
        }

        public void NavigateProductDetail()
        {
            View.NavigateToProductDetailView();
        }

        /// <summary>
        /// Stores the chosen product in the application context before navigating to the detail
        /// view.
        /// </summary>
        public void SelectedProduct(ProductsModel product)
        {
            AldaLinApplicationContext.Instance.UpdateProductDetails(product);
            View.NavigateToProductDetailView();
        }

        /// <summary>
        /// Implemented by the home page passed to Attach.
        /// </summary>
        public interface IHomePageView
        {
            void ShowNavigationBar();
            void HideNavigationBar();
            void NavigateProductSearch();
            void NavigateToProductDetailView();
        }
    }
}
