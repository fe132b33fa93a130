using AldaLin.Models;
using AldaLin.ViewModels;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgendaView : ContentView
    {
        /// <summary>
        /// The change handler copies each new collection onto listofagenda's ItemsSource, so
        /// assigning a different collection rebuilds the item list; an empty collection shows the
        /// "No Agenda" message instead.
        /// </summary>
        public static readonly BindableProperty AgendaListItemSourceProperty =
            BindableProperty.Create("AgendaListItemSource", typeof(ObservableCollection<AgendaList>), typeof(AgendaView), null, BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                ((AgendaView)bindable).listofagenda.SetValue(BindableLayout.ItemsSourceProperty, (ObservableCollection<AgendaList>)newValue);
            });
        /// <summary>
        ///The observableCollection that sets the source for building the agenda list.
        /// </summary>
        public ObservableCollection<AgendaList> AgendaListItemSource
        {
            get
            {
                return (ObservableCollection<AgendaList>)GetValue(AgendaListItemSourceProperty);
            }
            set { SetValue(AgendaListItemSourceProperty, value); }
        }


        /// <summary>
        /// The cross button can close the popup only when this holds a HomePageViewModel or
        /// MyVisitsViewModel.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create("ParentContext", typeof(object), typeof(AgendaView), defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnParentContextPropertyChanged);
        /// <summary>
        /// The parent Viewmodel to bind back to when cross is pressed.
        /// </summary>
        public object ParentContext
        {
            get { return GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }
        /// <summary>
        /// Sets the ParentContext of the view when its value changes to a non-null value.
        /// </summary>
        /// <param name="bindable">The bindable object to which the value is added.</param>
        /// <param name="oldValue">The old value of the object.</param>
        /// <param name="newValue">the new value of the object.</param>
        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && newValue != null)
                ((AgendaView)bindable).ParentContext = newValue;
        }


        public AgendaView()
		{
			InitializeComponent ();
		}
        /// <summary>
        /// Closes the agenda popup when cross is pressed.
        /// </summary>
        /// <param name="sender">The object that triggers the event.</param>
        /// <param name="e">The event arguments.</param>
        void Cross_Tapped(object sender, EventArgs e)
        {
            // The home view model is checked first, and only one of the two AgendaPopUp flags is
            // ever cleared; any other context leaves the popup shown.
            if (GetHomeViewModel() != null)
                GetHomeViewModel().AgendaPopUp = false;
            else if (GetVisitViewModel() != null)
                GetVisitViewModel().AgendaPopUp = false;
        }
        /// <summary>
        /// Converts the ParentContext object into HomePageViewModel when the context is of type HomePageViewModel.
        /// </summary>
        /// <returns>Return the context value if the object is of type HomePageViewModel else null.</returns>
        HomePageViewModel GetHomeViewModel()
        {
            // This compares exact types rather than using "is", so a class derived from
            // HomePageViewModel returns null here.
            if (ParentContext.GetType() == typeof(HomePageViewModel))
                return (HomePageViewModel)ParentContext;
            return null;
        }

        /// <summary>
        /// Converts the ParentContext object into MyVisitsViewModel when the context is of type MyVisitsViewModel.
        /// </summary>
        /// <returns>Return the context value if the object is of type MyVisitsViewModel else null.</returns>
        MyVisitsViewModel GetVisitViewModel()
        {
            // Exact type match, as in GetHomeViewModel, so derived view models are not recognised.
            if (ParentContext.GetType() == typeof(MyVisitsViewModel))
                return (MyVisitsViewModel)ParentContext;
            return null;
        }
    }
}
