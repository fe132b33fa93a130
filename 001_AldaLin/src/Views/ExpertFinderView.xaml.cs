/*
 * Drives a page that lists experts and lets the user search them. The page binds to a view model
 * from App.Locator and attaches itself so the view model can call back through IExpertFinderView
 * for navigation, navigation-bar toggling and scrolling. Two flags on the shared application
 * context decide whether appearing reloads the list: one for an app resume and one for a return
 * from an expert profile, and each is cleared once it has been used. Search text is checked on
 * every change, and only valid text reaches the view model's GetExperts. Scroll position sets
 * IsScrolled, and a tap on the arrow scrolls back to the top.
 */
using System;
using System.Text.RegularExpressions;
using AldaLin.AppServices;
using AldaLin.Interfaces;
using AldaLin.Utility;
using AldaLin.ViewModels;
using AldaLin.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AldaLin.Models;
using AldaLin.Views.Template;



namespace AldaLin.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpertFinderView : ContentPage, ExpertFinderViewModel.IExpertFinderView
    {
        ExpertFinderViewModel expertFinderViewModel;



        public ExpertFinderView()
        {

            InitializeComponent();

            expertFinderViewModel = App.Locator.Experts;

            BindingContext = expertFinderViewModel;
            // Attach hands this page to the view model as its IExpertFinderView, whose members are
            // the public methods further down.
            expertFinderViewModel.Attach(this);

            // Sizes the list to the screen height stored on App.
            expertListView.HeightRequest = App.ScreenHeight;
        }



        void Scan_Clicked(System.Object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new ScanPage());
        }

        protected override void OnDisappearing()
        {
            // A fresh token is made on leaving, and again on an ordinary appearance.
            AldaLinApplicationContext.GenerateNewCancellationToken();
            base.OnDisappearing();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!AldaLinApplicationContext.Instance.AppResumed)
            {

                AldaLinApplicationContext.GenerateNewCancellationToken();
                // TapGestureRecognizer_Tapped sets this flag before opening a profile, so coming
                // back keeps the current list instead of reloading it.
                if (!AldaLinApplicationContext.Instance.hasNavigatedFromExpertProfile)
                {
                    // Any BaseViewModel that sends RefreshMainPage makes this page reload its
                    // initial list.
                    MessagingCenter.Subscribe<BaseViewModel>(this, "RefreshMainPage", (sender) =>
                    {
                        expertFinderViewModel.LoadInitializeExpertList();
                    });

                    expertFinderViewModel.LoadInitializeExpertList();
                }
                else
                {
                    // Cleared so that the next appearance reloads as normal.
                    AldaLinApplicationContext.Instance.hasNavigatedFromExpertProfile = false;
                }




            }
            else
            {
                // Only the first appearance after a resume skips the reload, because the flag is
                // reset here.
                AldaLinApplicationContext.Instance.AppResumed = false;
            }
        }

        void EntryControl_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            string newValue = e.NewTextValue;
            string oldValue = e.OldTextValue;

            if (!string.IsNullOrEmpty(newValue))
            {
                crossImg.IsVisible = searchImg.IsVisible = true;
                ValidTextVlaue(newValue);
            }
            else
            {
                crossImg.IsVisible = searchImg.IsVisible = false;
                // Reloads only when the box has just been emptied, for example after the last
                // character is deleted, and not when it was already empty.
                if (string.IsNullOrEmpty(newValue) && !string.IsNullOrEmpty(oldValue))
                {
                    expertFinderViewModel.LoadInitializeExpertList();
                }

                expertFinderViewModel.IsValidText = true;
            }


        }

        void EntryControl_Completed(System.Object sender, System.EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            // Searches only if the text passes ValidTextVlaue, which also sets IsValidText and the
            // text colour.
            if (ValidTextVlaue(EntryControl.Text))
            {
                expertFinderViewModel.GetExperts();
            }
        }

        void OnTapClearSearch(System.Object sender, System.EventArgs e)
        {
            // Setting Text fires EntryControl_TextChanged, which reloads the list if the box held
            // text.
            EntryControl.Text = string.Empty;
            crossImg.IsVisible = searchImg.IsVisible = false;
            expertFinderViewModel.IsValidText = true;
        }
        void searchProducts_Clicked(System.Object sender, System.EventArgs e)
        {

            if (ValidTextVlaue(EntryControl.Text))
            {
                expertFinderViewModel.GetExperts();
            }
        }

        public bool ValidTextVlaue(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // The text needs at least one letter or digit and may contain only letters, digits
                // and spaces. "ab 1" passes, while "   " and "a-b" fail.
                expertFinderViewModel.IsValidText = Regex.IsMatch(value, @"^[A-Za-z0-9 ]*[A-Za-z0-9][A-Za-z0-9 ]*$");
            }
            else
            {
                expertFinderViewModel.IsValidText = true;
            }

            // Empty text counts as valid, so it keeps the normal colour rather than red.
            EntryControl.TextColor = expertFinderViewModel.IsValidText ? Color.FromHex("0F69AF") : Color.Red;
            return (expertFinderViewModel.IsValidText);
        }




        public void ShowNavigationBar()
        {
            NavigationPage.SetHasNavigationBar(this, true);

        }

        public void HideNavigationBar()
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }

        public async void NavigateProductSearch()
        {
            await Navigation.PushAsync(new ProductSearchView());
        }


        public void NavigateToProductDetailView()
        {
            Navigation.PushAsync(new ProductDetailPage());
        }

        void TapGestureRecognizer_scrolluparrow(System.Object sender, System.EventArgs e)
        {
            ScrollToTop();
        }

        public void ScrollToTop()
        {
            // Index 0 with group index -1 targets the first item in an ungrouped list.
            expertListView.ScrollTo(0, -1, ScrollToPosition.Start, true);
                expertFinderViewModel.IsScrolled = false;
        }


        void expertList_Scrolled(System.Object sender, Xamarin.Forms.ItemsViewScrolledEventArgs e)
        {
          
            double scrolledValue=80;

            // Offsets below 80 hide the arrow. For example, 50 sets IsScrolled to false and 120
            // sets it to true.
            if(e.VerticalOffset<scrolledValue)
            {
                expertFinderViewModel.IsScrolled = false;
            }
            else
            {
                expertFinderViewModel.IsScrolled = true;
            }
        }


        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            // The tapped sender must be a ContentView bound to an ExpertModel, or this cast
            // throws.
            var obj = (ExpertModel)((ContentView)sender).BindingContext;
            AldaLinApplicationContext.Instance.hasNavigatedFromExpertProfile = true;
            Navigation.PushAsync(new ExpertProfiePage(obj));
        }
    }
}
