/*
 * Drives the expert list screen. It loads experts from ExpertService 15 at a time, sorted by user
 * name ascending or descending and filtered by the search text, and appends further pages as the
 * list scrolls. LoadInitializeExpertList is the entry point: it resets to ascending order and page
 * 0, then calls GetExperts. GetExperts also creates the ExpertService that the sort commands and
 * the paging handler reuse, so those must not run before it. Each full reload cancels the shared
 * cancellation token source and creates a new one, and each batch of results has its profile
 * images fetched in the background after the list is filled.
 */
using GalaSoft.MvvmLight;
using AldaLin.AppServices;
using AldaLin.DataLayer.ServiceModel;
using AldaLin.DataLayer.Services;
using AldaLin.Interfaces;
using AldaLin.Models;
using AldaLin.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AldaLin.ViewModels
{
    public class ExpertFinderViewModel : BaseViewModel
    {
        private IExpertFinderView View;

        /// <summary>
        /// Backing store for Experts; assigning it directly skips the change notification that the
        /// Experts setter raises.
        /// </summary>
        public ObservableCollection<ExpertModel> experts { get; set; }
        public ObservableCollection<ExpertModel> Experts
        {
            get => this.experts;
            set
            {
                this.experts = value;
                RaisePropertyChanged();
                
            }
        }


        ObservableCollection<ExpertModel> initialexperts { get; set; }
        public ObservableCollection<ExpertModel> Initialexperts
        {
            get => this.initialexperts;
            set
            {
                this.initialexperts = value;
                RaisePropertyChanged();
                
            }
        }

        bool isDescending;
        /// <summary>
        /// IsAscending and IsDescending choose the sort string sent to the service, and the sort
        /// commands always set them as a pair.
        /// </summary>
        public bool IsDescending
        {
            get => isDescending;
            set
            {
                isDescending = value;
                RaisePropertyChanged(nameof(IsDescending));
            }
        }
        bool isLoading;
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                isLoading = value;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }
        bool isAscending;
        public bool IsAscending
        {
            get => isAscending;
            set
            {
                isAscending = value;
                RaisePropertyChanged(nameof(IsAscending));
            }
        }

        bool showSortBy;
        public bool ShowSortBy
        {
            get => showSortBy;
            set
            {
                showSortBy = value;
                RaisePropertyChanged(nameof(ShowSortBy));
            }
        }

        string searchExpertEntryText;
        public string SearchExpertEntryText
        {
            get => this.searchExpertEntryText;
            set
            {
                this.searchExpertEntryText = value;
                RaisePropertyChanged(nameof(SearchExpertEntryText));
            }
        }
        string sortImg;
        public string SortImg
        {
            get => sortImg;
            set
            {
                sortImg = value;
                RaisePropertyChanged(nameof(SortImg));
            }
        }
        bool isValidText = true;
        public bool IsValidText
        {
            get => this.isValidText;
            set
            {
                this.isValidText = value;
                RaisePropertyChanged(nameof(IsValidText));
            }
        }

        bool noRecords;
        public bool NoRecords
        {
            get => noRecords;
            set
            {
                noRecords = value;
                RaisePropertyChanged(nameof(NoRecords));
            }
        }

        /// <summary>
        /// Set to 1 whenever the list is reloaded from page 0, and to -1 when a page request
        /// returns null, which marks the end of paging for this list.
        /// </summary>
        int itemTreshold;
        public int ItemTreshold
        {
            get => itemTreshold;
            set
            {
                itemTreshold = value;
                RaisePropertyChanged(nameof(ItemTreshold));
            }
        }

        bool isScrolled;
        public bool IsScrolled
        {
            get => isScrolled;
            set
            {
                isScrolled = value;
                RaisePropertyChanged(nameof(IsScrolled));
            }
        }

        /// <summary>
        /// Number of experts requested per call; every query in this class uses it.
        /// </summary>
        const int PageSize = 15;

        /// <summary>
        /// Page index for the next request. Reloads reset it to 0, and ItemsTresholdReached adds
        /// one before each further fetch, so the second extra page fetched after a reload is page
        /// 2.
        /// </summary>
        int page;

        public ICommand SortByAscendingCommand { get; set; }
        public ICommand SortByDescendingCommand { get; set; }
        public ICommand ShowSortCommand { get; set; }
        public ICommand ShowSearchBarCommand { get; set; }
        public ICommand HideSearchBarCommand { get; set; }
        public ICommand ItemTresholdReachedCommand { get; set; }


        public ExpertFinderViewModel()
        {
            Experts = new ObservableCollection<ExpertModel>();
            this.SortByAscendingCommand = new Command(this.ExpertSortByAscending);
            this.SortByDescendingCommand = new Command(this.ExpertSortByDescending);
            this.ShowSortCommand = new Command(OnClickExpertSortBy);
            this.ShowSearchBarCommand = new Command(OnClickSearch);
            this.HideSearchBarCommand = new Command(OnClickBackSearchButton);
            this.ItemTresholdReachedCommand = new Command(async () => await this.ItemsTresholdReached());
        }


        /// <summary>
        /// Created by GetExperts and reused by the sorting and paging methods, which read it
        /// without checking for null.
        /// </summary>
        ExpertService expertService;

        /// <summary>
        /// Appends the next page to the current list. The IsBusy guard drops a request while
        /// another paging call or the initial load is running, and the finally block clears the
        /// flag even if the service call throws.
        /// </summary>
        async Task ItemsTresholdReached()
        {
            if (IsBusy)
                return;

            IsBusy = true;

            this.page = ++this.page;

            try
            {
                List < ExpertModel> expert = new List<ExpertModel>();
                this.IsLoading = true;
                // If neither sort flag is set, no request is made and the empty list leaves
                // Experts unchanged.
                if (this.IsAscending)
                {
                    expert = await this.expertService.GetExperts(page, PageSize, "userName ascending", this.SearchExpertEntryText);

                }
                else if (this.IsDescending)
                {
                    expert = await this.expertService.GetExperts(page, PageSize, "userName desc", this.SearchExpertEntryText);
                }
                // A null result ends paging by setting ItemTreshold to -1. An empty list appends
                // nothing and leaves paging on.
                if (expert == null)
                {
                    this.IsLoading = false;
                    this.ItemTreshold = -1;
                    return;
                }
                foreach (var item in expert)
                {
                    this.Experts.Add(item);
                }
                this.IsLoading = false;
                // Images are requested only for the newly added page, not the whole list.
                this.LoadImages(expert);
            }
            finally
            {
                this.IsBusy = false;
            }
        }

        public void OnClickExpertSortBy()
        {
            this.ShowSortBy = !this.ShowSortBy;
        }

        /// <summary>
        /// Reloads the list from page 0 in descending order. The previous token is cancelled before
        /// a new one is made, and the view scrolls to the top before the reload. Blank or
        /// whitespace search text is sent as null, and a null result becomes an empty list, so
        /// Experts is always replaced with a new collection.
        /// </summary>
        async void ExpertSortByDescending()
        {
            if (AldaLinApplicationContext.cts != null)
                AldaLinApplicationContext.cts.Cancel();
            AldaLinApplicationContext.GenerateNewCancellationToken();
            View.ScrollToTop();
            this.ItemTreshold = 1;
            this.IsAscending = false;
            this.IsDescending = true;
            this.ShowIndicater();
            this.page = 0;
            List<ExpertModel> descOutput = new List<ExpertModel>();
            if (string.IsNullOrWhiteSpace(this.SearchExpertEntryText))
            {
                descOutput = await this.expertService.GetExperts(page, PageSize, "userName desc", null) ?? new List<ExpertModel>();
            }
            else
            {
                descOutput = await this.expertService.GetExperts(page, PageSize, "userName desc", this.SearchExpertEntryText) ?? new List<ExpertModel>();
            }
            this.Experts = new ObservableCollection<ExpertModel>(descOutput);
            this.ShowSortBy = false;
            this.HideIndicater();
            this.LoadImages(descOutput);
        }

        /// <summary>
        /// Mirrors ExpertSortByDescending, using the ascending sort string and the opposite flags.
        /// </summary>
        async void ExpertSortByAscending()
        {
            if (AldaLinApplicationContext.cts != null)
                AldaLinApplicationContext.cts.Cancel();
            AldaLinApplicationContext.GenerateNewCancellationToken();
            View.ScrollToTop();
            this.ItemTreshold = 1;
            this.IsAscending = true;
            this.IsDescending = false;
            this.ShowIndicater();
            this.page = 0;

            List<ExpertModel> ascOutput = new List<ExpertModel>();
            if (string.IsNullOrWhiteSpace(this.SearchExpertEntryText))
            {
                ascOutput = await this.expertService.GetExperts(page, PageSize, "userName ascending", null) ?? new List<ExpertModel>();
            }
            else
            {
                ascOutput = await this.expertService.GetExperts(page, PageSize, "userName ascending", this.SearchExpertEntryText) ?? new List<ExpertModel>();
            }
            this.Experts = new ObservableCollection<ExpertModel>(ascOutput);
            this.ShowSortBy = false;
            this.HideIndicater();
            this.LoadImages(ascOutput);
        }
        /// <summary>
        /// Unlike the sort commands, this passes SearchExpertEntryText through unchanged. Any state
        /// other than IsAscending being true gives descending order.
        /// </summary>
        public async Task GetExperts()
        {
            this.ItemTreshold = 1;
            if (AldaLinApplicationContext.cts != null)
                AldaLinApplicationContext.cts.Cancel();
            AldaLinApplicationContext.GenerateNewCancellationToken();
            this.ShowIndicater();
            this.expertService = new ExpertService();
           
            this.page = 0;
            if (this.IsAscending)
            {
                this.GetOutput(await this.expertService.GetExperts(page, PageSize, "userName ascending", SearchExpertEntryText));
            }
            else
            {
                this.GetOutput(await this.expertService.GetExperts(page, PageSize, "userName desc", SearchExpertEntryText));
            }
            
        }

        /// <summary>
        /// A null or empty result sets NoRecords and keeps the previous Experts collection. Only a
        /// non-empty result replaces the collection and starts image loading.
        /// </summary>
        private void GetOutput(List<ExpertModel> experts)
        {
            if (experts != null && experts.Count > 0)
            {
                this.NoRecords = false;
                this.Experts = new ObservableCollection<ExpertModel>(experts);
                this.HideIndicater();
                this.LoadImages(experts);
            }
            else
            {
                this.HideIndicater();
                this.NoRecords = true;
            }
        }

        /// <summary>
        /// Starts one background task per expert, each with its own ExpertService, and does not
        /// wait for them, so images arrive in any order after this method returns. A null image
        /// result leaves that expert's ProfileImgData as it was, and the value is written from the
        /// background thread.
        /// </summary>
        void LoadImages(List<ExpertModel> experts)
        {
            foreach (var value in experts)
            {
                var service = new ExpertService();
                Task.Run(async () =>
                {
                    var image = await service.GetExpertProfileImage(value.userId);
                    if (image != null)
                        value.ProfileImgData = image.ProfileImgData;
                });
            }
        }

        /// <summary>
        /// Entry point for a fresh list: it sets ascending order, clears NoRecords, resets paging,
        /// then awaits GetExperts. Holding IsBusy during the load stops ItemsTresholdReached from
        /// fetching a page meanwhile, and a second call while busy is ignored.
        /// </summary>
        public async void LoadInitializeExpertList()
        {
            if (!IsBusy)
            {
                IsBusy = true;
                this.IsAscending = true;
                this.IsDescending = false;
                this.NoRecords = false;
                this.ItemTreshold = 1;
                this.page = 0;
                await this.GetExperts();
                IsBusy = false;
            }
        }
        /// <summary>
        /// SearchEntryText and ShowSearchBar are inherited members, separate from
        /// SearchExpertEntryText, which is the text the expert queries read.
        /// </summary>
        private void OnClickSearch()
        {
            View.HideNavigationBar();
            this.SearchEntryText = string.Empty;
            this.ShowSearchBar = true;
        }
        public void OnClickBackSearchButton()
        {
            View.ShowNavigationBar();
            this.ShowSearchBar = false;
            this.SearchEntryText = string.Empty;
        }

        public void NavigateProductSearch()
        {
            View.NavigateProductSearch();
        }

        /// <summary>
        /// Resets the screen for a newly attached view: it empties the search text, clears the
        /// existing collection in place, and lowers the scroll and no-records flags. It does not
        /// reload; LoadInitializeExpertList does that.
        /// </summary>
        public void Attach(IExpertFinderView view)
        {
            View = view;

            SearchExpertEntryText = string.Empty;
            if(Experts != null)
            {
                Experts.Clear();
            }
            IsScrolled = false;
            NoRecords = false;

        }

        /// <summary>
        /// Implemented by the page; the sort handlers call ScrollToTop and the search handlers show
        /// or hide the navigation bar.
        /// </summary>
        public interface IExpertFinderView
        {
            void ShowNavigationBar();
            void HideNavigationBar();
            void NavigateProductSearch();
            void NavigateToProductDetailView();
            void ScrollToTop();
        }
    }
}
