/*
 * Drives an expandable visit card bound to an ExpandableCardsviewModel, with pre-visit videos, an
 * agenda, directions, and check-in, check-out or revisit actions. Behaviour depends on the runtime
 * type of ParentContext: a HomePageViewModel parent gets scroll snapping and check-in/out, while a
 * MyVisitsViewModel parent starts with scrolling disabled and can request revisits. The expanded
 * or collapsed state is never stored in a field; it is read from the arrow image's file name,
 * "down_arrow.png" meaning collapsed and "up_arrow.png" expanded. Server calls go through the
 * shared cardViewService, and busy indicators are routed to whichever parent view model is
 * present. ParentContext has to be set before OnParentSet or any tap handler runs, because each of
 * them calls GetType on it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AldaLin.AppServices;
using AldaLin.DataLayer.Services;
using AldaLin.Interfaces;
using AldaLin.Models;
using AldaLin.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AldaLin.Views.Template
{
    public partial class ExtendedCardView : ContentView
    {
        /// <summary>
        /// One service instance per card handles every server call the card makes: pre-visit
        /// status, agenda PDFs, surveys, check-in status, video completion and revisit requests.
        /// </summary>
        private ExpandablevCardViewService cardViewService = new ExpandablevCardViewService();

        public ExtendedCardView()
        {
            InitializeComponent();

            scrollview.VerticalScrollBarVisibility = ScrollBarVisibility.Never;

            // Phones size the address section to the screen height minus 220 (an 800 high screen
            // gives 580) and use 100 by 40 bounds for both buttons. Other idioms use 120 by 50
            // bounds at horizontal position 0.85 instead of 0.9.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                AddressView.HeightRequest = App.ScreenHeight - 220;
                AbsoluteLayout.SetLayoutBounds(checkinbtn, new Rectangle(0.9, 0, 100, 40)); 
                AbsoluteLayout.SetLayoutBounds(checkoutbtn, new Rectangle(0.9, 0, 100, 40));
            }
            else
            {
                AbsoluteLayout.SetLayoutBounds(checkoutbtn, new Rectangle(0.85, 0, 120, 50));
                AbsoluteLayout.SetLayoutBounds(checkinbtn, new Rectangle(0.85, 0, 120, 50));
            }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // Home cards get the snap-back scroll handler. Visit-list cards start with scrolling
            // off, and OnExpand turns it back on. A parent of any other type gets neither, and the
            // type match is exact, so subclasses do not count.
            if (ParentContext.GetType() == typeof(HomePageViewModel))
            {
                scrollview.Scrolled += Scrollview_Scrolled;
            }
            else if (ParentContext.GetType() == typeof(MyVisitsViewModel))
            {
                scrollview.IsEnabled = false;
            }
        }

        /// <summary>
        /// Undoes any user scroll while the card is collapsed. Two separate arrows exist: arrow
        /// applies before check-in and checkoutarrow after, so only the arrow that matches
        /// vm.IsCheckedIn decides whether to jump back to the top.
        /// </summary>
        private void Scrollview_Scrolled(object sender, ScrolledEventArgs e)
        {
            ExpandableCardsviewModel vm = (ExpandableCardsviewModel)((ScrollView)sender).BindingContext;

            if (arrow.Source.GetValue(FileImageSource.FileProperty).ToString() == "down_arrow.png" && !vm.IsCheckedIn)
            {
                scrollview.ScrollToAsync(0, 0, false);
            }

            if (checkoutarrow.Source.GetValue(FileImageSource.FileProperty).ToString() == "down_arrow.png" && vm.IsCheckedIn)
            {
                scrollview.ScrollToAsync(0, 0, false);
            }
        }

        /// <summary>
        /// Collapsed row height, which OnCollapse copies back into gridrowone.
        /// </summary>
        public GridLength HeightOfCard
        {
            get
            {
                return (GridLength)GetValue(HeightOfCardProperty);
            }
            set
            {
                SetValue(HeightOfCardProperty, value);
            }
        }

        public bool IsVisibleCheckin
        {
            get
            {
                return (bool)GetValue(IsVisibleCheckinProperty);
            }
            set
            {
                SetValue(IsVisibleCheckinProperty, value);
            }
        }

        public bool IsVisibleDirectionIcon
        {
            get
            {
                return (bool)GetValue(IsVisibleDirectionIconProperty);
            }
            set
            {
                SetValue(IsVisibleDirectionIconProperty, value);
            }
        }

        /// <summary>
        /// The page's view model. GetHomeViewModel and GetVisitViewModel compare its exact runtime
        /// type against the two view model types to pick the parent page.
        /// </summary>
        public object ParentContext
        {
            get
            {
                return GetValue(ParentContextProperty);
            }
            set
            {
                SetValue(ParentContextProperty, value);
            }
        }

        /// <summary>
        /// Change callback for ParentContext. It writes the new value back only when it is non-null
        /// and differs by reference from the old value.
        /// </summary>
        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && newValue != null)
            {
                (bindable as ExtendedCardView).ParentContext = newValue;
            }
        }

        /// <summary>
        /// Toggles the card from the tapped image's current file name. An image with any other
        /// source leaves the card unchanged.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Image image = (Image)sender;
            if (image.Source.GetValue(FileImageSource.FileProperty).ToString() == "down_arrow.png")
            {
                OnExpand(image);
            }
            else if (image.Source.GetValue(FileImageSource.FileProperty).ToString() == "up_arrow.png")
            {
                OnCollapse(image);
            }
        }

        /// <summary>
        /// Expanding enables scrolling and sets gridrowone to Auto so the row grows to fit its
        /// content. It then queues the scroll work on the main thread and updates the arrow and the
        /// pre-visit state without waiting for that work to finish.
        /// </summary>
        private async void OnExpand(Image image)
        {
            scrollview.IsEnabled = true;
            gridrowone.Height = new GridLength(1, GridUnitType.Auto);
            var bindedData = (ExpandableCardsviewModel)(listofinfo).BindingContext;

            Device.BeginInvokeOnMainThread(async () =>
            {
                // After a 10 ms wait, brings the last child of stack into view. On the visits page
                // it also scrolls the surrounding list so this card sits at the top.
                View lastChild = stack.Children.LastOrDefault();
                if (lastChild != null)
                {
                    await Task.Delay(10);
                    await scrollview.ScrollToAsync(lastChild, ScrollToPosition.MakeVisible, true);
                }

                if (GetVisitViewModel() != null)
                {
                    ScrollToCenterInVisitsPage(bindedData);
                }
            });

            image.Source = "up_arrow.png";
            // Expanding marks the last video entry as checked, so Videos must hold at least one
            // item at this point.
            bindedData.Videos[bindedData.Videos.Count - 1].Picture = "checked.png";
            // The pre-visit status is sent only while the flag is false. The flag then takes the
            // service result, so a false result leads to another call on the next expand.
            if (!bindedData.IsPrevistCheckCompleted)
            {
                bindedData.IsPrevistCheckCompleted = await cardViewService.ChangePreVisitStatus(bindedData.LabRequestId);
            }


        }

        /// <summary>
        /// On Android the card's grandparent is checked for a ListView. On other platforms the
        /// direct parent is checked for a CollectionView. In both cases the bound item is scrolled
        /// to the start, and any other parent type leaves the list where it is.
        /// </summary>
        private void ScrollToCenterInVisitsPage(ExpandableCardsviewModel bindedData)
        {

            if (Device.RuntimePlatform == "Android")
            {
                Element ele = this.Parent.Parent;
                if (ele.GetType() == typeof(ListView))
                {
                    (ele as ListView).ScrollTo(bindedData, ScrollToPosition.Start, true);
                }
            }
            else
            {
                Element ele = this.Parent;
                if (ele.GetType() == typeof(CollectionView))
                {
                    (ele as CollectionView).ScrollTo(bindedData, position: ScrollToPosition.Start, animate: true);
                }
            }
        }

        /// <summary>
        /// Collapsing disables scrolling again only on the visits page, scrolls back to labinfo,
        /// and restores the stored HeightOfCard.
        /// </summary>
        private void OnCollapse(Image image)
        {
            if (GetVisitViewModel() != null)
            {
                scrollview.IsEnabled = false;
            }

            scrollview.ScrollToAsync(labinfo, ScrollToPosition.Start, true);
            gridrowone.Height = HeightOfCard;
            image.Source = "down_arrow.png";
        }

        /// <summary>
        /// The button's visible text chooses the action. "View Agenda" works only while
        /// IsEnabledAgenda is true; any other text records survey completion and then opens the
        /// external form in the system launcher.
        /// </summary>
        private async void ButtonOne_Tapped(object sender, EventArgs e)
        {

            var obj = (ExpandableCardsviewModel)BtnOneName.BindingContext;

            if (BtnOneName.Text.Equals("View Agenda"))
            {
                if (obj.IsEnabledAgenda)
                {
                    if (GetHomeViewModel() != null)
                    {
                        if (obj.AgendaList != null)
                        {

                            // The agenda is shown when the first entry reports an existing file.
                            // Otherwise the parent's agenda popup is raised, and a null AgendaList
                            // does nothing.
                            if (obj.AgendaList.Count != 0 && obj.AgendaList[0].FileExists)
                            {
                                await LoadAndDisplayPDF(obj.AgendaList[0]);
                            }
                            else
                            {
                                GetHomeViewModel().AgendaPopUp = true;
                            }
                        }
                    }
                    else if (GetVisitViewModel() != null)
                    {
                        if (obj.AgendaList != null)
                        {
                            if (obj.AgendaList.Count != 0 && obj.AgendaList[0].FileExists)
                            {
                                await LoadAndDisplayPDF(obj.AgendaList[0]);
                            }
                            else
                            {
                                // The visits page loads the agenda for this card before showing
                                // the popup. The home page only sets its popup flag.
                                GetVisitViewModel().GetAgenda(obj);
                                GetVisitViewModel().AgendaPopUp = true;
                            }
                        }
                    }
                }
            }
            else
            {
                ShowIndicator();
                // The survey call is awaited, but its result is not checked before the form opens.
                await cardViewService.GetSurveyCompleted(obj.LabRequestId);
                HideIndicator();
                await Launcher.OpenAsync(new Uri("https://forms.office.com/Pages/ResponsePage.aspx?id=YOUR_FORM_ID"));
            }
        }
        /// <summary>
        /// Fetches the agenda PDF, decodes its base64 FileData into bytes, and passes them with
        /// agenda.FilePath to the platform ISaveFile service. A null PDF is treated as a changed
        /// visit: the parent page's list is reloaded, and the user is asked to tap the agenda
        /// again.
        /// </summary>
        public async Task LoadAndDisplayPDF(AgendaList agenda)
        {
            ShowIndicator();
            AgendaPdf agendapdf = await cardViewService.GetAgendaPdf(agenda);
            if (agendapdf != null)
            {
                byte[] pdfAsBytes = Convert.FromBase64String(agendapdf.FileData);
                // The indicator is hidden before the save starts, so it is not shown while the
                // file is written.
                HideIndicator();
                await DependencyService.Get<ISaveFile>().SaveFiles(agenda.FilePath, pdfAsBytes);
            }
            else
            {
                if (GetVisitViewModel() != null)
                {
                    await GetVisitViewModel().GetUpcomingList();
                }
                else
                {
                    // Any parent that is not the visits page falls through to the home view model
                    // here.
                    await GetHomeViewModel().GetRecentVisitData();
                }
                HideIndicator();
                await Application.Current.MainPage.DisplayAlert("", "Visit is updated. Please click again on the Agenda to view the updated information.", "Ok");
            }

        }

        /// <summary>
        /// "Directions" stops the running notification and opens a maps app for obj.AddressInfo,
        /// using an empty string when Address is null. Any other button text is a revisit request,
        /// which reaches into the visits view model directly, so that text is only valid on the
        /// visits page.
        /// </summary>
        private async void ButtonTwo_Tapped(object sender, EventArgs e)
        {
            var obj = (ExpandableCardsviewModel)BtnTwoName.BindingContext;
            if (BtnTwoName.Text.Equals("Directions"))
            {
                AldaLinApplicationContext.notificationManager.StopNotification();
                if (obj != null)
                {
                    var addressInfo = obj.AddressInfo;
                    // On iOS the user is offered both apps only when the Google Maps URL scheme
                    // can be opened; otherwise Apple Maps opens directly. Android passes only the
                    // escaped address in a geo URI, and other platforms open nothing.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        bool canOpen = await Launcher.CanOpenAsync("comgooglemaps://");
                        if (canOpen)
                        {
                            var action = await Application.Current.MainPage.DisplayActionSheet("Open With?", "Cancel", null, "Google Maps", "Apple Maps");
                            // Choosing Cancel or dismissing the sheet falls through without
                            // opening anything.
                            switch (action)
                            {
                                case "Cancel":
                                    break;
                                case "Google Maps":
                                    await Launcher.OpenAsync($"comgooglemaps://?q={Uri.EscapeDataString(addressInfo.Address ?? string.Empty)}&center={addressInfo.Latitude},{addressInfo.Longitude}");
                                    break;
                                case "Apple Maps":
                                    await Launcher.OpenAsync($"http://maps.apple.com/?q={Uri.EscapeDataString(addressInfo.Address ?? string.Empty)}&sll={addressInfo.Latitude},{addressInfo.Longitude}&z=10&t=s");
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            await Launcher.OpenAsync($"http://maps.apple.com/?q={Uri.EscapeDataString(addressInfo.Address ?? string.Empty)}&sll={addressInfo.Latitude},{addressInfo.Longitude}&z=10&t=s");
                        }
                    }
                    else if (Device.RuntimePlatform == "Android")
                    {
                        await Launcher.OpenAsync($"geo:0,0?q={Uri.EscapeDataString(addressInfo.Address ?? string.Empty)}");
                    }

                }
            }
            else
            {
                // The revisit is sent only after the user confirms. A response message is shown,
                // while a null response just hides the indicator.
                bool alert = await Application.Current.MainPage.DisplayAlert("Confirmation", "Are you sure you want to request for re-visit?", "Yes", "No");
                if (alert)
                {
                    GetVisitViewModel().ShowIndicater();
                    var response = await cardViewService.GetRequestRevisit(obj.LabRequestId);
                    if (response != null)
                    {
                        GetVisitViewModel().HideIndicater();
                        await Application.Current.MainPage.DisplayAlert("", response.Message, "Ok");
                    }
                    else
                    {
                        GetVisitViewModel().HideIndicater();
                    }
                }
            }
        }

        /// <summary>
        /// Check-in runs only when IsEnabledCheckIn is true and the card is on the home page. It
        /// sends "Checked-IN" for the participant, and a false result simply hides the indicator
        /// again.
        /// </summary>
        private async void checkinbtn_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            var obj = (ExpandableCardsviewModel)btn.BindingContext;
            if (obj.IsEnabledCheckIn)
            {
                if (GetHomeViewModel() != null)
                {
                    GetHomeViewModel().ShowIndicater();
                    bool isSuccess = await cardViewService.ChangeCheckInStatus(obj.User.PartcipantRecId, "Checked-IN");
                    GetHomeViewModel().HideIndicater();
                    if (isSuccess)
                    {
                        // On success the address is handed to OnScheduleClick, and the
                        // notification is recorded as triggered for today's date.
                        AldaLinApplicationContext.Instance.OnScheduleClick(obj.AddressInfo);
                        UserContext.Instance.UpdateIsNotifiationTriggered(true); // Maintaining the notification state
                        UserContext.Instance.UpdateTriggerDate(DateTime.Now.Date);

                        // Setting IsCheckedIn switches which arrow Scrollview_Scrolled watches.
                        // The welcome popup is shown on the same main-thread pass.
                        Device.BeginInvokeOnMainThread(() =>
                            {
                                obj.IsCheckedIn = true;
                                var vm = GetHomeViewModel();
                                if (vm != null)
                                {
                                    vm.WelcomePopUp = true;
                                }
                            });
                    }
                }
            }
        }

        /// <summary>
        /// Check-out runs after the user confirms and only on the home page. It sends "Checked-Out"
        /// for the participant from the button's binding context.
        /// </summary>
        private async void checkoutbtn_Clicked(object sender, EventArgs e)
        {
            bool alert = await Application.Current.MainPage.DisplayAlert("Confirmation", "Are you sure you want to checkout?", "Yes", "No");
            if (alert)
            {
                if (GetHomeViewModel() != null)
                {
                    GetHomeViewModel().ShowIndicater();
                    var btn = (Button)sender;
                    var obj = (ExpandableCardsviewModel)btn.BindingContext;
                    bool isCheckedOut = await cardViewService.ChangeCheckInStatus(obj.User.PartcipantRecId, "Checked-Out");
                    if (isCheckedOut)
                    {
                        // On success it clears the notification flag, stores this LabRequestId in
                        // the app context, and stops notifications. It then hides the indicator
                        // before pushing the success page, which carries a feedback button and a
                        // back button.
                        UserContext.Instance.UpdateIsNotifiationTriggered(false);
                        AldaLinApplicationContext.Instance.LabRequestId = obj.LabRequestId;
                        AldaLinApplicationContext.notificationManager.StopNotification();
                        GetHomeViewModel().HideIndicater();
                        SuccessModel success = new SuccessModel
                        {
                            Alert = "Success",
                            Message = "You have completed your visit successfully!",
                            ButtonText = " Give Feedback",
                            hasBackButton = true
                        };
                        await this.Navigation.PushAsync(new SucessPage(success));
                    }
                    else
                    {
                        GetHomeViewModel().HideIndicater();
                    }
                }
            }
        }

        /// <summary>
        /// The tap parameter must be a VideoModel. The entry with the information heading is
        /// ignored, and on the visits page videos from past visits are refused with a message.
        /// </summary>
        private async void VideoUrlTapped(object sender, EventArgs e)
        {
            var parobj = ((TappedEventArgs)e).Parameter;
            if (parobj != null)
            {
                var obj = (VideoModel)parobj;
                if (obj.Name != "Please Read Below Information Before Your Visit")
                {
                    if (GetVisitViewModel() != null)
                    {
                        if (!GetVisitViewModel().ShowPast)
                        {
                            await OpenUrl(obj);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Information", "You cannot watch PreVisit links from Past visit.", "Ok");
                        }
                    }
                    else
                    {
                        await OpenUrl(obj);
                    }
                }
            }
        }

        /// <summary>
        /// A video already marked "checked.png" just opens in the external browser. An unchecked
        /// one is first marked complete on the server; only if that succeeds is the browser opened
        /// and the entry checked. A null url shows a message in either case.
        /// </summary>
        private async Task OpenUrl(VideoModel obj)
        {
            ShowIndicator();
            if (obj.Picture == "checked.png")
            {
                if (obj.url != null)
                {
                    await Xamarin.Essentials.Browser.OpenAsync(new Uri(obj.url), BrowserLaunchMode.External).ConfigureAwait(true);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Information", "Video is not available", "Ok");
                }
            }
            else
            {
                if (obj.url != null)
                {
                    bool isVideoCompleted = await cardViewService.ChangeVideoStatusToComplete(obj.VideoId);
                    if (isVideoCompleted)
                    {
                        await Xamarin.Essentials.Browser.OpenAsync(new Uri(obj.url), BrowserLaunchMode.External).ConfigureAwait(true);
                        obj.Picture = "checked.png";
                        var bindedData = (ExpandableCardsviewModel)(listofinfo).BindingContext;
                        // Completion is recomputed over the mandatory videos only. With no
                        // mandatory videos, All returns true and the agenda unlocks immediately.
                        var mandatoryVideos = bindedData.Videos.Where(X => X.IsMandatory);
                        bool isComplted = mandatoryVideos.All(X => X.Picture == "checked.png");
                        if (isComplted)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                bindedData.IsEnabledAgenda = true;
                                // Check-in is unlocked when the visit starts in 30 minutes or
                                // less. For example, a 10:00 visit checked at 9:40 leaves 20
                                // minutes and is enabled, while at 9:00 it leaves 60 minutes and
                                // is not. A start time already in the past gives a negative span,
                                // which also enables check-in.
                                if (bindedData.AddressInfo.FullDateTime.Subtract(DateTime.Now) <= new TimeSpan(0, 30, 0))
                                {
                                    bindedData.IsEnabledCheckIn = true;
                                }
                                AldaLinApplicationContext.Instance.AllMandatoryVideosWatched = true;
                                var vm = GetHomeViewModel();
                                if (vm != null)
                                {
                                    // On the home page the card opacity is set to 1 once all
                                    // mandatory videos are watched.
                                    vm.CardOpacity = 1;
                                }
                            });
                        }
                        else
                        {
                            AldaLinApplicationContext.Instance.AllMandatoryVideosWatched = false;
                        }
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Information", "Video is not available", "Ok");
                }
            }
            // This single hide follows every branch above, including the branches that show an
            // alert.
            HideIndicator();
        }

        /// <summary>
        /// Returns the parent only when its exact runtime type is HomePageViewModel, and null
        /// otherwise.
        /// </summary>
        private HomePageViewModel GetHomeViewModel()
        {
            if (ParentContext.GetType() == typeof(HomePageViewModel))
            {
                return (HomePageViewModel)ParentContext;
            }
            return null;
        }

        /// <summary>
        /// Returns the parent only when its exact runtime type is MyVisitsViewModel, and null
        /// otherwise.
        /// </summary>
        private MyVisitsViewModel GetVisitViewModel()
        {
            if (ParentContext.GetType() == typeof(MyVisitsViewModel))
            {
                return (MyVisitsViewModel)ParentContext;
            }
            return null;
        }

        /// <summary>
        /// A parent that is not the home view model is assumed to be the visits view model;
        /// HideIndicator below uses the same rule.
        /// </summary>
        private void ShowIndicator()
        {
            if (GetHomeViewModel() != null)
            {
                GetHomeViewModel().ShowIndicater();
            }
            else
            {
                GetVisitViewModel().ShowIndicater();
            }
        }

        private void HideIndicator()
        {
            if (GetHomeViewModel() != null)
            {
                GetHomeViewModel().HideIndicater();
            }
            else
            {
                GetVisitViewModel().HideIndicater();
            }
        }
    }
}
