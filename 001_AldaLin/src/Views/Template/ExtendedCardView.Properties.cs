/*
 * Adds the card's bindable properties: the first row's height, and the visibility of the Check In
 * button and of the direction icon. Each change handler writes straight into a field that
 * InitializeComponent built, so the card must be constructed before values arrive. This part also
 * supplies the item template for the videos list.
 */
using AldaLin.ViewModels;
using AldaLin.ViewModels.Base;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AldaLin.Utility;
using AldaLin.Models;
using System.Windows.Input;

namespace AldaLin.Views.Template
{
    public partial class ExtendedCardView : ContentView
    {
        /// <summary>
        /// Sets the height of the card's first row, the address panel, through HeightOfCardChanged.
        /// </summary>
        public static readonly BindableProperty HeightOfCardProperty =
            BindableProperty.Create(nameof(HeightOfCard), typeof(GridLength), typeof(ExtendedCardView), null, propertyChanged: HeightOfCardChanged);

        /// <summary>
        /// Defaults to true and binds two-way by default. A change sets checkinbtn.IsVisible
        /// directly.
        /// </summary>
        public static readonly BindableProperty IsVisibleCheckinProperty =
            BindableProperty.Create(nameof(IsVisibleCheckin), typeof(bool), typeof(ExtendedCardView), defaultValue: true, defaultBindingMode: BindingMode.TwoWay, propertyChanged: IsVisibleCheckinPropertyChanged);

        /// <summary>
        /// Defaults to true and binds two-way by default. A change shows or hides directionicon
        /// only; the directions label stays visible.
        /// </summary>
        public static readonly BindableProperty IsVisibleDirectionIconProperty =
            BindableProperty.Create(nameof(IsVisibleDirectionIcon), typeof(bool), typeof(ExtendedCardView), defaultValue: true, defaultBindingMode: BindingMode.TwoWay, propertyChanged: IsVisibleDirectionIconPropertyChanged);


        public static readonly BindableProperty ParentContextProperty =
           BindableProperty.Create(
               nameof(ParentContext),
               typeof(object),
               typeof(ExtendedCardView),
               propertyChanged: OnParentContextPropertyChanged);

        private static void HeightOfCardChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ExtendedCardView card = (ExtendedCardView)bindable;
            // newValue is unboxed as a GridLength, for example new GridLength(300) for a fixed
            // height of 300.
            card.gridrowone.Height = (GridLength)newValue;
        }

        #region IsVisible Change
        private static void IsVisibleCheckinPropertyChanged(BindableObject bindable, object oldVal, object newVal)
        {
            ExtendedCardView card = (ExtendedCardView)bindable;
            card.checkinbtn.IsVisible = (bool)newVal;
        }

        private static void IsVisibleDirectionIconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ExtendedCardView card = (ExtendedCardView)bindable;
            card.directionicon.IsVisible = (bool)newValue;
        }
        #endregion


        /// <summary>
        /// Builds one Videos item: a picture with a vertical separator in a header row, and the
        /// video's name underneath. Tapping the name sends the video item to VideoUrlTapped.
        /// </summary>
        private DataTemplate CreateVideoTemplate()
        {
            return new DataTemplate(() =>
            {
                var item = new StackLayout { Orientation = StackOrientation.Vertical };

                var header = new StackLayout { Orientation = StackOrientation.Horizontal };

                var picture = new Image { Margin = new Thickness(0, -6, 0, -6) };
                picture.SetBinding(Image.SourceProperty, "Picture");
                // The picture is 30 high on phones and 40 on tablets. The negative vertical
                // margins tighten the row.
                picture.HeightRequest = new OnIdiom<double> { Phone = 30, Tablet = 40 };
                header.Children.Add(picture);

                var separator = new BoxView
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 1,
                    HeightRequest = 15,
                    Margin = new Thickness(20, 0)
                };
                // The separator's colour comes from each item's IsVisibleBoxView.
                separator.SetBinding(BoxView.ColorProperty, "IsVisibleBoxView");
                header.Children.Add(separator);

                item.Children.Add(header);

                var name = new Label { Margin = new Thickness(0, 0, 0, 0) };
                name.SetBinding(Label.TextProperty, "Name");

                object style;
                // PinkLabelStyle is looked up in the card's own resources first and then in the
                // application's. If neither has it, style is null and the label gets no style.
                if (!(Resources != null && Resources.TryGetValue("PinkLabelStyle", out style)))
                    Application.Current.Resources.TryGetValue("PinkLabelStyle", out style);
                name.Style = style as Style;

                var tap = new TapGestureRecognizer();
                // The "." path makes the command parameter the video item itself.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                tap.Tapped += VideoUrlTapped;
                name.GestureRecognizers.Add(tap);

                item.Children.Add(name);

                return item;
            });
        }
    }
}
