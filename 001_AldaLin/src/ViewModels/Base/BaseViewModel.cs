/*
 * Base view model holding connectivity, busy-indicator and search state that pages bind to through
 * property-change notifications. The constructor loads the saved recent-search list, subscribes to
 * connectivity changes and sets the offline flag. When a change leaves the device online, it
 * broadcasts "RefreshMainPage" through MessagingCenter. GetRecentSearchList keeps up to five
 * distinct terms, newest first, then saves and reloads them. GetSelctedSearchProductAsync fetches
 * products on the main thread, shows at most five and switches the record and no-record flags.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using GalaSoft.MvvmLight;
using AldaLin.AppServices;
using AldaLin.DataLayer.Services;
using AldaLin.Helper;
using AldaLin.Models;
using AldaLin.Utility;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AldaLin.ViewModels.Base
{
    public class BaseViewModel : ViewModelBase
    {

        #region PrivateMembers
        private bool isNotConnected = false;
        private string searchEntryText;
        private bool showRecords = true;
        private bool showNoRecords = false;
        private bool showRecentRecords = true;
        private bool showNoRecentRecords = false;
        private bool indicatorIsVisible;
        private bool showSearchBar;

        private bool isBusy;
        private bool isSenderValid = true; 
        #endregion



        #region BaseViewModel Constructor
        public BaseViewModel()
        {
            // Runs first so that RecentSearchList is never null when the search methods use it.
            this.LoadRecentSearch();
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            // Each construction of any derived view model resets this application-wide flag.
            AldaLinApplicationContext.Instance.serviceAlertPopup = false;
            IsNotConnected = !NetworkHelper.CheckInternet();
            if (isNotConnected)
            {
                this.HideIndicater();
            }

        }

        ~BaseViewModel()
        {
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
        }


        /// <summary>
        /// Connectivity is re-checked through NetworkHelper instead of from the event arguments.
        /// Every change that leaves the device online sends the message, even if it was already
        /// online, and each live instance sends its own.
        /// </summary>
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            IsNotConnected = !NetworkHelper.CheckInternet();
            if (!isNotConnected)
            {
                // network available .
                //refresh mainpage/tabpage content.
                // use MessageCenter as only 1 message to mainpage/tabpage.
                MessagingCenter.Send(this, "RefreshMainPage");
            }
        }
        #endregion



        #region Properties
        public bool IsNotConnected
        {
            get { return isNotConnected; }
            set
            {
                isNotConnected = value;
                RaisePropertyChanged("IsNotConnected");
            }
        }

        public string SearchEntryText { get => searchEntryText; set { searchEntryText = value; RaisePropertyChanged("SearchEntryText"); } }
        public ObservableCollection<ProductsModel> SearchedproductsList { get => searchedproductsList; set { searchedproductsList = value; RaisePropertyChanged("SearchedproductsList"); } }

        public ObservableCollection<RecentSearchModel> RecentSearchList { get => recentSearchList; set { recentSearchList = value; RaisePropertyChanged("RecentSearchList"); } }

        public bool ShowRecords { get => showRecords; set { showRecords = value; RaisePropertyChanged("ShowRecords"); } }
        public bool ShowNoRecords { get => showNoRecords; set { showNoRecords = value; RaisePropertyChanged("ShowNoRecords"); } }

        public bool ShowRecentRecords { get => showRecentRecords; set { showRecentRecords = value; RaisePropertyChanged("ShowRecentRecords"); } }

        public bool ShowNoRecentRecords { get => showNoRecentRecords; set { showNoRecentRecords = value; RaisePropertyChanged("ShowNoRecentRecords"); } }
        public bool IndicatorIsVisible { get => indicatorIsVisible; set { indicatorIsVisible = value; RaisePropertyChanged("IndicatorIsVisible"); } }

        public bool IsSenderValid { get => isSenderValid; set { isSenderValid = value; RaisePropertyChanged("IsSenderValid"); } }

        public bool ShowSearchBar { get => showSearchBar; set { showSearchBar = value; RaisePropertyChanged("ShowSearchBar"); } }


        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }


        #endregion


        #region BaseViewModel methods
        /// <summary>
        /// These helpers only set IndicatorIsVisible. IsBusy is a separate flag that callers set on
        /// their own.
        /// </summary>
        public void ShowIndicater() => IndicatorIsVisible = true;

        public void HideIndicater() => IndicatorIsVisible = false;
        #endregion

        #region Recent Search
        /// <summary>
        /// Null or empty text does nothing. Matching is exact and case-sensitive. An existing term
        /// moves to the front; a new term is inserted there, and the last item is dropped once
        /// there are more than five. Example: a,b,c,d,e plus new f becomes f,a,b,c,d.
        /// </summary>
        public void GetRecentSearchList(string SearchText)
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                RecentSearchModel recentSearch = new RecentSearchModel();
                recentSearch.searchName = SearchText;
                var recentSearchItem = RecentSearchList.Where(x => x.searchName == SearchText).FirstOrDefault();
                if (recentSearchItem != null)
                {
                    RecentSearchList.Remove(recentSearchItem);
                    RecentSearchList.Insert(0, recentSearchItem);
                }
                else
                {
                    RecentSearchList.Insert(0, recentSearch);
                    if (RecentSearchList.Count > 5)
                    {
                        RecentSearchList.RemoveAt(RecentSearchList.Count - 1);
                    }
                }
                // The list is saved, then reloaded. The reload replaces RecentSearchList with a
                // new collection and refreshes the recent-record flags.
                PreferenceHelper.setPreference(PrefrenceKey.RECENT_SEARCH_KEY, RecentSearchList);
                this.LoadRecentSearch();
            }
        }

        /// <summary>
        /// Returns void: the work is queued to the main thread and finishes after this method has
        /// returned.
        /// </summary>
        public void GetSelctedSearchProductAsync(string SelectedText)
        {

            Device.BeginInvokeOnMainThread(async () =>
            {
                this.ShowIndicater();
                this.ShowNoRecords = false;
                this.ShowRecords = true;
                if (SearchedproductsList != null)
                {
                    SearchedproductsList.Clear();
                }
                this.IsBusy = true;
                // Only the first three characters go to the first request, so SelectedText needs
                // at least three. For example, "Aspirin" queries "Asp".
                var searchValue = SelectedText.Substring(0, 3);
                AldaLinApplicationContext.Instance.CurrentProductSearchvalue = SelectedText;
                List<ProductsModel> searchedProducts = await AldaLinApplicationContext.Instance.GetSearchedProductAsync(searchValue);
                // If SearchEntryText differs from that prefix, a second request with the full
                // entry text replaces the first result. SearchEntryText must be non-null here.
                if (!SearchEntryText.Equals(searchValue))
                {
                    searchedProducts = await AldaLinApplicationContext.Instance.GetSearchedProductAsync(SearchEntryText);
                }
                if (searchedProducts != null && searchedProducts.Count != 0)
                {
                    // Only the first five results are kept. For example, 12 results become items 0
                    // through 4.
                    if (searchedProducts.Count > 5)
                    {
                        this.SearchedproductsList = new ObservableCollection<ProductsModel>(searchedProducts.GetRange(0, 5));
                    }
                    else
                    {
                        this.SearchedproductsList = new ObservableCollection<ProductsModel>(searchedProducts);
                    }
                    this.ShowNoRecords = false;
                    this.ShowRecords = true;
                }
                else
                {
                    if (SearchedproductsList != null)
                    {
                        SearchedproductsList.Clear();
                    }
                    this.ShowNoRecords = true;
                    this.ShowRecords = false;
                }
                // Both busy and indicator flags are cleared on either branch, after the lists and
                // flags are updated.
                this.IsBusy = false;
                this.HideIndicater();
            });
        }

        #endregion
        /// <summary>
        /// A missing preference gives an empty list with the no-recent flags set. A stored but
        /// empty list still counts as present and sets ShowRecentRecords.
        /// </summary>
        public void LoadRecentSearch()
        {
            List<RecentSearchModel> recentSearch = PreferenceHelper.getRecentSearchPreference(PrefrenceKey.RECENT_SEARCH_KEY);
            if (recentSearch != null)
            {
                this.RecentSearchList = new ObservableCollection<RecentSearchModel>(recentSearch);
                this.ShowRecentRecords = true;
                this.ShowNoRecentRecords = false;
            }
            else
            {
                this.RecentSearchList = new ObservableCollection<RecentSearchModel>();
                this.ShowRecentRecords = false;
                this.ShowNoRecentRecords = true;
            }
        }
        /// <summary>
        /// Backing storage for the two list properties. They are private auto-properties used as
        /// fields and start out null.
        /// </summary>
        private ObservableCollection<ProductsModel> searchedproductsList { get; set; }
        private ObservableCollection<RecentSearchModel> recentSearchList { get; set; }
    }


}
