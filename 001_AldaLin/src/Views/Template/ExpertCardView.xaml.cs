/*
 * A XAML-backed card view that adds one bindable object property, ParentContext, which markup can
 * bind independently of the view's BindingContext.
 */
using AldaLin.ViewModels;

using System.Runtime.CompilerServices;
using Xamarin.Forms;
using FFImageLoading.Forms;

namespace AldaLin.Views.Template
{
    public partial class ExpertCardView : ContentView
    {

        /// <summary>
        /// Defaults to null and binds one way from source to view; each value change runs
        /// OnParentContextPropertyChanged.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
        propertyName: "ParentContext",
        returnType: typeof(object),
        declaringType: typeof(ExpertCardView),
        defaultValue: null,
        defaultBindingMode: BindingMode.OneWay,
        propertyChanged: OnParentContextPropertyChanged);

        public object ParentContext
        {
            get { return GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Null new values and reference-equal values are skipped; otherwise the new value is
            // written back through the property wrapper.
            if (newValue != oldValue && newValue != null)
                (bindable as ExpertCardView).ParentContext = newValue;
        }


        public ExpertCardView()
        {
            // Builds the layout defined in the matching XAML file.
            InitializeComponent();
        }
    }
}
