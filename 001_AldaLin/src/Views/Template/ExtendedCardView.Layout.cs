/*
 * Builds the visit card's view tree in code: an AbsoluteLayout holding a two-row grid plus the
 * Check In and Check Out buttons. Grid row 0 holds the address panel (lab, schedule, address,
 * videos and visit infos) inside a scroll view. Row 1 holds either the check-in bar (agenda and
 * directions) or the checkout bar (agenda only). Which one shows, and which button shows, follows
 * IsCheckedIn: bound directly on one and through the "reversebool" converter on the other. Fields
 * keep the parts that the bindable-property handlers change later, so InitializeComponent must run
 * before any of those handlers fires.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AldaLin.ViewModels;
using Xamarin.Essentials;
using Microsoft.AppCenter.Crashes;
using AldaLin.Utility;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Newtonsoft.Json;
using PancakeView = Xamarin.Forms.PancakeView.PancakeView;

namespace AldaLin.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExtendedCardView : ContentView
    {
        /// <summary>
        /// The height of the card's first row. HeightOfCardChanged replaces it, and until then it
        /// keeps RowDefinition's default star height.
        /// </summary>
        private RowDefinition gridrowone;
        private PancakeView AddressView;
        private ScrollView scrollview;
        private StackLayout stack;
        private StackLayout labinfo;
        private StackLayout listofinfo;
        private StackLayout visitInfoList;
        private PancakeView checkInView;
        private Label BtnOneName;
        /// <summary>
        /// Kept so that IsVisibleDirectionIcon can hide the icon next to the directions label.
        /// </summary>
        private Image directionicon;
        private Label BtnTwoName;
        private Image arrow;
        private PancakeView checkoutView;
        private Label CheckoutBtnOneName;
        private Image checkoutarrow;
        private Button checkinbtn;
        private Button checkoutbtn;

        /// <summary>
        /// The three panels are built first because they fill the fields used here and by the
        /// property handlers. cardGrid fills the whole AbsoluteLayout through proportional bounds
        /// (0, 0, 1, 1). The check-in and checkout bars are both placed in row 1, and their
        /// opposite IsCheckedIn bindings leave only one visible. The two buttons use the same pair
        /// of bindings, so each button appears together with its bar.
        /// </summary>
        private void InitializeComponent()
        {
            gridrowone = new RowDefinition();

            AddressView = BuildAddressView();
            checkInView = BuildCheckInView();
            checkoutView = BuildCheckoutView();

            var cardGrid = new Grid();
            AbsoluteLayout.SetLayoutBounds(cardGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(cardGrid, AbsoluteLayoutFlags.All);
            cardGrid.RowDefinitions.Add(gridrowone);
            cardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            cardGrid.Children.Add(AddressView);
            cardGrid.Children.Add(checkInView);
            cardGrid.Children.Add(checkoutView);

            checkinbtn = new Button
            {
                Margin = new Thickness(0),
                Text = "Check In",
                Style = FindResource<Style>("CheckinButtonStyle")
            };
            checkinbtn.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCheckedIn", converter: FindResource<IValueConverter>("reversebool")));
            checkinbtn.SetBinding(VisualElement.BackgroundColorProperty, "CheckInBackgroundColor");
            AbsoluteLayout.SetLayoutFlags(checkinbtn, AbsoluteLayoutFlags.PositionProportional);
            checkinbtn.Clicked += checkinbtn_Clicked;

            checkoutbtn = new Button
            {
                Margin = new Thickness(0),
                Text = "Check Out",
                Style = FindResource<Style>("CheckinButtonStyle")
            };
            checkoutbtn.SetBinding(VisualElement.IsVisibleProperty, "IsCheckedIn");
            checkoutbtn.SetBinding(VisualElement.BackgroundColorProperty, "CheckInBackgroundColor");
            AbsoluteLayout.SetLayoutFlags(checkoutbtn, AbsoluteLayoutFlags.PositionProportional);
            checkoutbtn.Clicked += checkoutbtn_Clicked;

            var rootLayout = new AbsoluteLayout { Margin = new Thickness(0, 10, 0, 0) };
            rootLayout.Children.Add(cardGrid);
            rootLayout.Children.Add(checkinbtn);
            rootLayout.Children.Add(checkoutbtn);

            Content = rootLayout;
        }

        /// <summary>
        /// The header is a 15-high DarkBlue bar and a 20-high white cap in the same grid cell. The
        /// cap, added second, draws on top. Its top margin of 5 lets the bar's top edge show above
        /// the cap's rounded corners.
        /// </summary>
        private PancakeView BuildAddressView()
        {
            var headerBar = new BoxView
            {
                Color = FindResource<Color>("DarkBlue"),
                HeightRequest = 15,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(headerBar, 0);

            var headerCap = new PancakeView
            {
                HeightRequest = 20,
                CornerRadius = new CornerRadius(10, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                BorderColor = Color.White,
                Padding = new Thickness(0, 5, 0, 0),
                Margin = new Thickness(0, 5, 0, 0),
                HasShadow = false
            };
            Grid.SetRow(headerCap, 0);

            var headerGrid = new Grid();
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.Children.Add(headerBar);
            headerGrid.Children.Add(headerCap);

            labinfo = new StackLayout { Margin = new Thickness(20, 0, 20, 10), Padding = new Thickness(0) };
            // The three bound labels read AddressInfo.LabName, AddressInfo.SceduleDateTime and
            // AddressInfo.Address from the card's binding context.
            labinfo.Children.Add(CreateBoundLabel("AddressInfo.LabName", "BlueLabelHeaderStyle"));
            labinfo.Children.Add(new Label
            {
                Text = "Scheduled on:",
                Style = FindResource<Style>("BlackLabelStyle"),
                Margin = new Thickness(0, 0, 0, -6)
            });
            labinfo.Children.Add(CreateBoundLabel("AddressInfo.SceduleDateTime", "BlackLabelStyle"));
            labinfo.Children.Add(new Label
            {
                Text = "Address",
                Style = FindResource<Style>("BlueLabelSmallStyle")
            });
            labinfo.Children.Add(CreateBoundLabel("AddressInfo.Address", "BlackLabelStyle"));

            listofinfo = new StackLayout { Padding = new Thickness(20, 0, 10, 10) };
            listofinfo.SetBinding(BindableLayout.ItemsSourceProperty, "Videos");
            // One CreateVideoTemplate item is built for each entry of Videos.
            BindableLayout.SetItemTemplate(listofinfo, CreateVideoTemplate());

            visitInfoList = new StackLayout { Margin = new Thickness(0, 0, 0, 0), Padding = new Thickness(20, 10, 20, 40) };
            visitInfoList.SetBinding(BindableLayout.ItemsSourceProperty, "VisitInfos");
            // This LoadDataTemplate is the card's own method (the visit-info item view).
            // DataTemplate calls it once per VisitInfos entry.
            BindableLayout.SetItemTemplate(visitInfoList, new DataTemplate(LoadDataTemplate));

            stack = new StackLayout { Margin = new Thickness(0), Padding = new Thickness(0) };
            stack.Children.Add(labinfo);
            stack.Children.Add(listofinfo);
            stack.Children.Add(visitInfoList);

            scrollview = new ScrollView
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Content = stack
            };

            var addressContent = new StackLayout();
            addressContent.Children.Add(headerGrid);
            addressContent.Children.Add(scrollview);

            // Side margins are 20 on phones and 80 on tablets.
            var view = new PancakeView
            {
                CornerRadius = new CornerRadius(10, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = FindResource<Style>("PancakeStyle"),
                Margin = ByIdiom(new Thickness(20, 20, 20, 0), new Thickness(80, 20, 80, 0)),
                Content = addressContent
            };
            // Row 0 of cardGrid takes its height from gridrowone, and therefore from HeightOfCard.
            Grid.SetRow(view, 0);
            return view;
        }

        /// <summary>
        /// Two equal star columns put Agenda on the left and Directions on the right. Their inner
        /// top corners are rounded (radius 20), leaving a notch in the middle. The white round box
        /// and the down arrow span both columns and sit in that notch.
        /// </summary>
        private PancakeView BuildCheckInView()
        {
            BtnOneName = CreateButtonLabel("LeftBtnName");
            var agendaButton = new PancakeView
            {
                HeightRequest = 40,
                CornerRadius = new CornerRadius(0, 20, 0, 0),
                Content = BtnOneName
            };
            Grid.SetColumn(agendaButton, 0);
            Grid.SetRow(agendaButton, 1);
            agendaButton.SetBinding(VisualElement.BackgroundColorProperty, "AgendaBackgroundColor");
            // Tapping the agenda half calls ButtonOne_Tapped; the same handler serves the checkout
            // bar's agenda button.
            agendaButton.GestureRecognizers.Add(CreateTap(ButtonOne_Tapped));

            directionicon = new Image
            {
                Source = "directionicon.png",
                WidthRequest = 30,
                HeightRequest = 30
            };
            BtnTwoName = CreateButtonLabel("RightBtnName");

            var directionContent = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            directionContent.Children.Add(directionicon);
            directionContent.Children.Add(BtnTwoName);

            var directionButton = new PancakeView
            {
                HeightRequest = 40,
                BackgroundColor = FindResource<Color>("LightGreen"),
                CornerRadius = new CornerRadius(20, 0, 0, 0),
                Content = directionContent
            };
            Grid.SetColumn(directionButton, 1);
            Grid.SetRow(directionButton, 1);
            directionButton.GestureRecognizers.Add(CreateTap(ButtonTwo_Tapped));

            // The arrow background spans both rows and both columns and is centred. Its 20 bottom
            // margin lifts it so that it straddles the top of the buttons.
            var arrowBackground = CreateArrowBackground(new Thickness(0, 0, 0, 20), LayoutOptions.Center);

            arrow = CreateArrowImage(
                LayoutOptions.Center,
                ByIdiom(new Thickness(0, 0, 0, -18), new Thickness(0, 0, 0, -18)));

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 1,
                RowSpacing = 0
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            grid.Children.Add(agendaButton);
            grid.Children.Add(directionButton);
            grid.Children.Add(arrowBackground);
            grid.Children.Add(arrow);

            var content = new StackLayout { Spacing = 0, Padding = new Thickness(0) };
            content.Children.Add(grid);

            // The negative top margin (-50 on phones, -60 on tablets) pulls the bar up, so it
            // overlaps the bottom of the address panel above it.
            var view = new PancakeView
            {
                BackgroundColor = Color.Transparent,
                Elevation = 0,
                CornerRadius = new CornerRadius(0, 0, 10, 10),
                Style = FindResource<Style>("PancakeStyle"),
                BorderThickness = 0f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = ByIdiom(new Thickness(20, -50, 20, 0), new Thickness(80, -60, 80, 0)),
                Content = content
            };
            Grid.SetRow(view, 1);
            // The bar shows while the visit is not checked in, the same condition as checkinbtn.
            view.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCheckedIn", converter: FindResource<IValueConverter>("reversebool")));
            return view;
        }

        /// <summary>
        /// Unlike the check-in bar, the agenda button here spans the full width with square
        /// corners. The arrow and its white box align to the end, with a right margin, instead of
        /// the centre.
        /// </summary>
        private PancakeView BuildCheckoutView()
        {
            CheckoutBtnOneName = CreateButtonLabel("LeftBtnName");
            var agendaButton = new PancakeView
            {
                HeightRequest = 40,
                CornerRadius = new CornerRadius(0, 0, 0, 0),
                Content = CheckoutBtnOneName
            };
            Grid.SetColumn(agendaButton, 0);
            Grid.SetColumnSpan(agendaButton, 2);
            Grid.SetRow(agendaButton, 1);
            agendaButton.SetBinding(VisualElement.BackgroundColorProperty, "AgendaBackgroundColor");
            agendaButton.GestureRecognizers.Add(CreateTap(ButtonOne_Tapped));

            var arrowBackground = CreateArrowBackground(new Thickness(0, 0, 20, 20), LayoutOptions.End);

            // The right margin depends on both idiom and platform, for example 25 on an iOS phone
            // and 23 on an Android phone. On other platforms ByPlatform gives a zero Thickness.
            checkoutarrow = CreateArrowImage(
                LayoutOptions.End,
                ByIdiom(
                    ByPlatform(new Thickness(0, 0, 25, -18), new Thickness(0, 0, 23, -18)),
                    ByPlatform(new Thickness(0, 0, 27, -18), new Thickness(0, 0, 23, -18))));

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 1,
                RowSpacing = 0
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.Children.Add(agendaButton);
            grid.Children.Add(arrowBackground);
            grid.Children.Add(checkoutarrow);

            var content = new StackLayout { Spacing = 0, Padding = new Thickness(0) };
            content.Children.Add(grid);

            var view = new PancakeView
            {
                BackgroundColor = Color.Transparent,
                Elevation = 0,
                CornerRadius = new CornerRadius(0, 0, 10, 10),
                Style = FindResource<Style>("PancakeStyle"),
                BorderThickness = 0f,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = ByIdiom(new Thickness(20, -50, 20, 0), new Thickness(80, -60, 80, 0)),
                Content = content
            };
            Grid.SetRow(view, 1);
            // The bar shows while the visit is checked in, the same condition as checkoutbtn.
            view.SetBinding(VisualElement.IsVisibleProperty, "IsCheckedIn");
            return view;
        }

        /// <summary>
        /// The style comes from application resources only, so a missing key leaves Style null. The
        /// text binding path is resolved against the label's inherited binding context.
        /// </summary>
        private static Label CreateBoundLabel(string textPath, string styleKey)
        {
            var label = new Label { Style = FindResource<Style>(styleKey) };
            label.SetBinding(Label.TextProperty, textPath);
            return label;
        }

        /// <summary>
        /// Used for the agenda and direction labels. The size is 16 passed through FontAdapter, and
        /// the text comes from the given binding path.
        /// </summary>
        private static Label CreateButtonLabel(string textPath)
        {
            var label = new Label
            {
                Style = FindResource<Style>("DeafultFontFamily"),
                FontSize = AdaptFontSize(16d),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            label.SetBinding(Label.TextProperty, textPath);
            return label;
        }

        /// <summary>
        /// The size depends on idiom and platform. For example, an iOS phone gets 50 wide, 43 high
        /// and corner radius 26, and an Android tablet gets 56 wide, 53 high and radius 34. It
        /// spans two rows and two columns, so it covers the seam between the two buttons.
        /// </summary>
        private static BoxView CreateArrowBackground(Thickness margin, LayoutOptions horizontalOptions)
        {
            var box = new BoxView
            {
                BackgroundColor = Color.White,
                Margin = margin,
                HorizontalOptions = horizontalOptions,
                WidthRequest = ByIdiom(ByPlatform(50d, 45d), ByPlatform(65d, 56d)),
                HeightRequest = ByIdiom(43d, 53d),
                CornerRadius = ByIdiom(new CornerRadius(26), new CornerRadius(34))
            };
            Grid.SetRow(box, 0);
            Grid.SetColumnSpan(box, 2);
            Grid.SetRowSpan(box, 2);
            return box;
        }

        /// <summary>
        /// This is not static because the tap goes to the instance handler
        /// TapGestureRecognizer_Tapped. The size is 40 on phones and 50 on tablets. The caller's
        /// margin sets the offset.
        /// </summary>
        private Image CreateArrowImage(LayoutOptions horizontalOptions, Thickness margin)
        {
            var image = new Image
            {
                Source = "down_arrow.png",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = horizontalOptions,
                HeightRequest = ByIdiom(40d, 50d),
                WidthRequest = ByIdiom(40d, 50d),
                Margin = margin
            };
            Grid.SetRow(image, 0);
            Grid.SetColumnSpan(image, 2);
            image.GestureRecognizers.Add(CreateTap(TapGestureRecognizer_Tapped));
            return image;
        }

        /// <summary>
        /// Every call returns a new recognizer, so no two views share one.
        /// </summary>
        private static TapGestureRecognizer CreateTap(EventHandler handler)
        {
            var recognizer = new TapGestureRecognizer();
            recognizer.Tapped += handler;
            return recognizer;
        }

        /// <summary>
        /// The FontAdapter markup extension is evaluated directly with no service provider, and its
        /// result is cast to double.
        /// </summary>
        private static double AdaptFontSize(double size)
        {
            return (double)new FontAdapter { FontSize = size }.ProvideValue(null);
        }

        /// <summary>
        /// The returned OnIdiom&lt;T&gt; is converted implicitly to T, so the value is chosen by
        /// Device.Idiom at the moment this runs.
        /// </summary>
        private static T ByIdiom<T>(T phone, T tablet)
        {
            return new OnIdiom<T> { Phone = phone, Tablet = tablet };
        }

        /// <summary>
        /// Platforms other than iOS and Android get default(T), for example 0 for a double or a
        /// zero Thickness.
        /// </summary>
        private static T ByPlatform<T>(T iOS, T android)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return iOS;
                case Device.Android:
                    return android;
                default:
                    return default(T);
            }
        }

        /// <summary>
        /// Only the application's dictionary is searched, never the card's own resources. A missing
        /// key, an unset application or a value of another type all give default(T), such as null
        /// for a Style or a converter.
        /// </summary>
        private static T FindResource<T>(string key)
        {
            object value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value) && value is T)
            {
                return (T)value;
            }
            return default(T);
        }
    }
}
