/*
 * Backs the My Visits page, which has two tabs of visits, upcoming and past, fetched from
 * ExpandablevCardViewService. The tab commands flip ShowUpcoming and ShowPast and then reload that
 * tab's list. Each load shows the busy indicator, labels the card buttons for its tab, clears
 * check-in state and sets NoRecords when nothing comes back. Search bar and navigation requests go
 * through the IMyVisitsView passed to Attach.
 */
using AldaLin.AppServices;
using AldaLin.DataLayer.ServiceModel;
using AldaLin.DataLayer.Services;
using AldaLin.Models;
using AldaLin.ViewModels.Base;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AldaLin.ViewModels
{
    public class MyVisitsViewModel : BaseViewModel
    {

        MyVisitsViewModel.IMyVisitsView View;
        private bool showSearchBar;
        bool noRecords;
        bool agendaPopUp;
        bool showUpcoming;
        bool showPast;
        /// <summary>
        /// Makes the upcoming tab the default. InitializeView then loads it.
        /// </summary>
        public void Attach(IMyVisitsView view)
        {
            View = view;
            ShowPast = false;
            ShowUpcoming = true;
        }
      
        ObservableCollection<ExpandableCardsviewModel> upcomingList;
        public ObservableCollection<ExpandableCardsviewModel> UpcomingList
        {
            get => upcomingList;
            set
            {
                upcomingList = value;
                RaisePropertyChanged(nameof(UpcomingList));
            }
        }
        ObservableCollection<ExpandableCardsviewModel> pastList;
        public ObservableCollection<ExpandableCardsviewModel> PastList
        {
            get => pastList;
            set
            {
                pastList = value;
                RaisePropertyChanged(nameof(PastList));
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
        public bool ShowSearchBar
        {
            get => showSearchBar;
            set
            {
                showSearchBar = value;
                RaisePropertyChanged(nameof(ShowSearchBar));
            }
        }
        public bool NoRecords
        {
            get => noRecords;
            set
            {
                noRecords = value;
                RaisePropertyChanged(nameof(NoRecords));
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
        public ICommand UpcomingVisitsCommand { get; set; }
        public ICommand PastVisitsCommand { get; set; }
        public ICommand ShowSearchBarCommand { get; set; }
        public ICommand RefreshUpcomingCommand { get; set; }
        public ICommand RefreshPastCommand { get; set; }
        public ICommand HideSearchBarCommand { get; set; }


        public bool ShowUpcoming
        {
            get { return showUpcoming; }
            set
            {
                showUpcoming = value;
                RaisePropertyChanged(nameof(ShowUpcoming));
            }
        }
        public bool ShowPast
        {
            get { return showPast; }
            set
            {
                showPast = value;
                RaisePropertyChanged(nameof(ShowPast));
            }
        }

        /// <summary>
        /// The flags are switched before the fetch, so the visible tab changes while its data is
        /// still loading.
        /// </summary>
        public async Task OnClickUpcoming()
        {
            ShowPast = false;
            ShowUpcoming = true;
            await GetUpcomingList();
        }

        public async Task OnClickPast()
        {
            ShowUpcoming = false;
            ShowPast = true;
            await GetPastList();
        }

        ExpandablevCardViewService service = new ExpandablevCardViewService();

        public MyVisitsViewModel()
        {
            // Lambdas wrap the async tab handlers so Command can run them.
            UpcomingVisitsCommand = new Command(async () =>
            {
                await OnClickUpcoming();
            });
            PastVisitsCommand = new Command(async () =>
            {
                await OnClickPast();
            });
            ShowSearchBarCommand = new Command(OnClickSearch);
            HideSearchBarCommand = new Command(OnClickBackSearchButton);
        }

        /// <summary>
        /// Clears NoRecords and opens the upcoming tab.
        /// </summary>
        public async Task InitializeView()
        {
            NoRecords = false;
            await OnClickUpcoming();
        }

        /// <summary>
        /// Copies the chosen card's agenda into a new collection for binding. The card's AgendaList
        /// must not be null, because the collection constructor rejects null.
        /// </summary>
        public void GetAgenda(ExpandableCardsviewModel model)
        {
            AgendaList = new ObservableCollection<AgendaList>(model.AgendaList);
        }

        /// <summary>
        /// On a null or empty result only NoRecords is set, and UpcomingList keeps its previous
        /// contents.
        /// </summary>
        public async Task GetUpcomingList()
        {
            NoRecords = false;
            ShowIndicater();
            var list = await service.GetUpcomingList();

            if (list!=null && list.Count != 0)
            {
                var upcominglist = new ObservableCollection<ExpandableCardsviewModel>(list);

                foreach (var item in upcominglist)
                {
                    item.LeftBtnName = "View Agenda";
                    item.RightBtnName = "Directions";
                    // Check-in is switched off on every upcoming card here. The home page, by
                    // contrast, enables it through a timer.
                    item.IsEnabledCheckIn = false;
                    item.IsCheckedIn = false;

                    // Only experts get the agenda enabled. For other users it stays as the service
                    // returned it.
                    if (UserContext.Instance.GetIsExpert())
                    {
                        item.IsEnabledAgenda = true;
                    }
                }
                NoRecords = false;
                UpcomingList = upcominglist;
            }
            else
            {
                NoRecords = true;
            }

            HideIndicater();
        }

        /// <summary>
        /// Same flow as GetUpcomingList, for past visits. The buttons become Survey and Request
        /// Revisit, and the agenda is enabled for all users. NoRecords is shared by both tabs, so
        /// it reflects whichever list loaded last.
        /// </summary>
        public async Task GetPastList()
        {
            NoRecords = false;
            ShowIndicater();

            var list = await service.GetPastList();
            if (list!=null && list.Count!=0)
            {
                var pastlist = new ObservableCollection<ExpandableCardsviewModel>(list);

                foreach (var item in pastlist)
                {
                    item.LeftBtnName = "Survey";
                    item.RightBtnName = "Request Revisit";
                    item.IsEnabledAgenda = true;
                    item.IsEnabledCheckIn = false;
                    item.IsCheckedIn = false;
                }

                PastList = pastlist;

                NoRecords = false;
            }
            else
            {
                NoRecords = true;
            }

            HideIndicater();

        }


        /// <summary>
        /// Same search-bar toggle as on the home page.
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

        public interface IMyVisitsView
        {
            void HideNavigationBar();
            void ShowNavigationBar();
            void NavigateProductSearch();
        }
    }
}
