/*
 * Shows a retry button for a lost connection; clicking it swaps the button for a label counting
 * down from four each second, then stores the current internet state in the bound parent context's
 * IsNotConnected property by reflection and restores the button.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace AldaLin.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoInternetConnectionView : ContentView
    {
        public NoInternetConnectionView()
        {
            InitializeComponent(); 
        }

        /// <summary>
        /// One-way bindable property holding the object whose IsNotConnected flag the retry
        /// updates.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
          BindableProperty.Create(propertyName: "ParentContext",
                                  returnType: typeof(object),
                                  declaringType: typeof(NoInternetConnectionView),
                                  defaultValue: default(object),
                                  defaultBindingMode: BindingMode.OneWay,
                                  propertyChanged: OnParentContextPropertyChanged);
        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }
        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && newValue != null)
                (bindable as NoInternetConnectionView).ParentContext = newValue;
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            int time = 4;
            btn.IsVisible = false;
            lbl.IsVisible = true;

            // The callback first runs after one second, and returning true keeps the timer
            // running. Ticks show 4, 3, 2, 1, so the check runs on the fifth tick, about five
            // seconds after the click.
            Device.StartTimer(new TimeSpan(0, 0, 1), () =>
            {
                if (time >= 1)
                {
                    lbl.Text = "Retrying in " + time.ToString() + " seconds";
                    time--;
                    return true;
                }
                else if (time == 0)
                {
                    // ParentContext must be non-null and expose a public settable bool
                    // IsNotConnected, or this throws; true means no internet access.
                    ParentContext.GetType().GetProperty("IsNotConnected").SetValue(ParentContext, Connectivity.NetworkAccess != NetworkAccess.Internet);

                    btn.IsVisible = true;
                    lbl.IsVisible = false;
                    // Returning false stops this timer.
                    return false;
                }
                else
                    return false;
                   
            });
        }    } 
}
