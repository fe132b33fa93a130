/*
 * Builds the app's flyout shell, with a menu page as Master and a navigation stack as Detail that
 * starts on the home page. Taps in the menu's list go to OnItemSelected, which swaps Detail for a
 * fresh NavigationPage around the chosen page. Products, My Visits and Expert Finder are gated by
 * app state, and Logout replaces the whole main page after a confirmation. Each time the flyout
 * opens or closes, the Products and My Visits entries in the shared menu view model are dimmed or
 * restored for non-expert users, depending on whether all mandatory videos have been watched.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AldaLin.ViewModels;
using AldaLin.Models;
using AldaLin.AppServices;
using System.Linq;

namespace AldaLin.Views.MasterDetailMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterDetail : MasterDetailPage
    {
        /// <summary>
        /// The menu page assigned to Master in the constructor; the taps handled below come from
        /// its "lstMenu" list.
        /// </summary>
        MasterPage _masterPage;
        /// <summary>
        /// Shared menu view model from App.Locator; its MenuList items are matched by Name, so the
        /// names used here and in the switch must match the model's strings exactly.
        /// </summary>
        private AldaLinMasterDetailPageMasterViewModel _masterViewModel;
        public MasterDetail()
        {
            InitializeComponent();
            _masterViewModel = App.Locator.Menu;
            _masterPage = new MasterPage()
            {
                Title = "Profile",
                IconImageSource = "menu.png"
            };
            Master = _masterPage;
            Detail = new NavigationPage(new HomePage())
            {
                BarBackgroundColor = Color.FromHex("#0f69af"),
                BarTextColor = Color.White
            };
            // Popover shows the menu as an overlay that opens and closes through IsPresented,
            // which the handlers below set to false after each tap.
            MasterBehavior = MasterBehavior.Popover;
            (_masterPage.Content.FindByName("lstMenu") as ListView).ItemTapped += this.OnItemSelected;
            // Fires both when the menu opens and when it closes, so the entries' opacity is
            // refreshed each time the menu is shown.
            this.IsPresentedChanged += MasterDetail_IsPresentedChanged;
        }

        private void MasterDetail_IsPresentedChanged(object sender, EventArgs e)
        {
            // Marshalled to the main thread because the opacity values drive bound UI.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Expert users are skipped, so their entries keep whatever opacity they already
                // have.
                if (!UserContext.Instance.GetIsExpert())
                {
                    if (AldaLinApplicationContext.Instance.AllMandatoryVideosWatched)
                    {
                        // Full opacity marks the two entries as usable; the tap handler checks the
                        // same flag on its own, so opacity is only a visual cue.
                        _masterViewModel.MenuList.Where(x => x.Name.Equals("Products")).FirstOrDefault().MenuItemOpacity = 1;
                        _masterViewModel.MenuList.Where(x => x.Name.Equals("My Visits")).FirstOrDefault().MenuItemOpacity = 1;
                    }
                    else
                    {
                        // At 0.30 the entries render dimmed, but taps on them are still received
                        // and then rejected in OnItemSelected.
                        _masterViewModel.MenuList.Where(x => x.Name.Equals("Products")).FirstOrDefault().MenuItemOpacity = .30;
                        _masterViewModel.MenuList.Where(x => x.Name.Equals("My Visits")).FirstOrDefault().MenuItemOpacity = .30;
                    }
                }
            });
        }

        /// <summary>
        /// Async void because it is an event handler; the only await is in the Logout branch.
        /// </summary>
        async void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            // A null item, or one that is not a MenuModel, skips the switch but still reaches the
            // selection clearing and menu closing at the end.
            if (e.Item == null)
                return;

            var item = e.Item as MenuModel;
            if (item != null)
            {
                switch (item.Name)
                {
                    // Each navigating case creates a new page and a new NavigationPage, so the
                    // previous detail stack and its state are discarded rather than reused.
                    case "Home":
                        {
                            _masterPage = new MasterPage();
                            var page = (Page)Activator.CreateInstance(typeof(HomePage));
                            Detail = new NavigationPage(page)
                            {
                                BarBackgroundColor = (Color)App.Current.Resources["DarkBlue"],
                                BarTextColor = Color.White                                
                            };
                            page.Title = "Home";
                            (_masterPage.Content.FindByName("lstMenu") as ListView).SelectedItem = null;
                            IsPresented = false;
                            break;
                        }
                    case "Products":
                        {
                            // With videos unwatched the case breaks without navigating; the code
                            // after the switch still clears selection and closes the menu, so the
                            // tap only dismisses the flyout.
                            if (!AldaLinApplicationContext.Instance.AllMandatoryVideosWatched)
                            {
                                break;
                            }
                            _masterPage = new MasterPage();
                            var page = (Page)Activator.CreateInstance(typeof(ProductsView));
                            Detail = new NavigationPage(page)
                            {
                                BarBackgroundColor = (Color)App.Current.Resources["DarkBlue"],
                                BarTextColor = Color.White
                            };
                            page.Title = "Products";
                            (_masterPage.Content.FindByName("lstMenu") as ListView).SelectedItem = null;
                            IsPresented = false;
                            break;
                        }
                    case "Expert Finder":
                        {
                            // While the view model's indicator is visible, an Expert Finder tap is
                            // ignored in the same way and the current detail page stays in place.
                            if (_masterViewModel.IndicatorIsVisible)
                            {
                                break;
                            }
                            _masterPage = new MasterPage();
                            var page = (Page)Activator.CreateInstance(typeof(ExpertFinderView));
                            Detail = new NavigationPage(page)
                            {
                                BarBackgroundColor = (Color)App.Current.Resources["DarkBlue"],
                                BarTextColor = Color.White
                            };
                            page.Title = "Expert Finder";
                            (_masterPage.Content.FindByName("lstMenu") as ListView).SelectedItem = null;
                            IsPresented = false;
                            break;
                        }
                    case "My Visits":
                        {
                            if (!AldaLinApplicationContext.Instance.AllMandatoryVideosWatched)
                            {
                                (sender as ListView).SelectedItem = null;
                                IsPresented = false;
                                break;
                            }
                            _masterPage = new MasterPage();
                            var page = (Page)Activator.CreateInstance(typeof(MyVisitsPage));
                            Detail = new NavigationPage(page)
                            {
                                BarBackgroundColor = (Color)App.Current.Resources["DarkBlue"],
                                BarTextColor = Color.White
                            };
                            page.Title = "My Visits";
                            (_masterPage.Content.FindByName("lstMenu") as ListView).SelectedItem = null;
                            IsPresented = false;
                            break;
                        }
                    // These two entries navigate without setting a page title here, unlike the
                    // cases above.
                    case "Change Password":
                        _masterPage = new MasterPage();
                        var page1 = (Page)Activator.CreateInstance(typeof(ChangePasswordPage));
                        Detail = new NavigationPage(page1)
                        {
                            BarBackgroundColor = (Color)App.Current.Resources["DarkBlue"],
                            BarTextColor = Color.White
                        };
                        (_masterPage.Content.FindByName("lstMenu") as ListView).SelectedItem = null;
                        IsPresented = false;
                        break;
                    case "Copyright and Trademark Information":
                        _masterPage = new MasterPage();
                        var page2 = (Page)Activator.CreateInstance(typeof(CopyRightView));
                        Detail = new NavigationPage(page2)
                        {
                            BarBackgroundColor = (Color)App.Current.Resources["DarkBlue"],
                            BarTextColor = Color.White
                        };
                        (_masterPage.Content.FindByName("lstMenu") as ListView).SelectedItem = null;
                        IsPresented = false;
                        break;
                    case "Logout":
                        (_masterPage.Content.FindByName("lstMenu") as ListView).SelectedItem = null;
                        IsPresented = false;
                        // The flyout is already closed when the dialog appears; choosing No leaves
                        // the shell and the current detail page unchanged.
                        if (await App.Current.MainPage.DisplayAlert("Confirmation", "Are you sure you want to logout?", "Yes", "No"))
                        {
                            UserContext.Instance.LogoutAsync();

                            // Replacing MainPage removes this shell from the app, and the landing
                            // page becomes the new root.
                            App.Current.MainPage = new NavigationPage(new LandingView())
                            {
                                BarBackgroundColor = (Color)App.Current.Resources["DarkBlue"],
                                BarTextColor = Color.White
                            };
                        }
                        break;
                }
            }

            //Deselect Menu Selection
            ((ListView)sender).SelectedItem = null;
            // Runs on every path, including the gated breaks and names that match no case, so a
            // tap always ends with nothing selected and the menu hidden.
            IsPresented = false;
        }

        /// <summary>
        /// Lets the hardware back button pop the detail's pages, and consumes it on the first page, so it
        /// never leaves the shell or closes the app.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Forwards the press to the detail NavigationPage, which pops its top page when it
            // holds more than one.
            Detail.SendBackButtonPressed();
            return true;
        }
    }
}
