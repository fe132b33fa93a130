/*
 * Reusable error panel that shows three lines of text and an image, each exposed as a bindable
 * property. Each property's change callback copies the new value straight onto the matching child
 * element, so bindings on the panel drive what it shows. A fifth property, ParentContext, holds
 * any object for the host's bindings and is written to no child element.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views.Template
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorView : ContentView
    {
        /// <summary>
        /// Defaults to null and binds two-way. The callback runs only when the stored value
        /// changes, so lblone keeps its own text until a different value arrives, and a null value
        /// clears it.
        /// </summary>
        public static readonly BindableProperty LblTextProperty =
        BindableProperty.Create(
            nameof(LblText),
            typeof(string),
            typeof(ErrorView),
            null,
            BindingMode.TwoWay,
            propertyChanged: (bindable, oldVal, newVal) => {
                var ctrl = (ErrorView)bindable;
                ctrl.lblone.Text = (string)newVal;
            });


        public static readonly BindableProperty LblTwoTextProperty =
        BindableProperty.Create(
            nameof(LblTwoText),
            typeof(string),
            typeof(ErrorView),
            null,
            BindingMode.TwoWay,
            propertyChanged: (bindable, oldVal, newVal) => {
                var ctrl = (ErrorView)bindable;
                ctrl.lbltwo.Text = (string)newVal;
            });


        public static readonly BindableProperty LblThreeTextProperty =
        BindableProperty.Create(
            nameof(LblThreeText),
            typeof(string),
            typeof(ErrorView),
            null,
            BindingMode.TwoWay,
            propertyChanged: (bindable, oldVal, newVal) => {
                var ctrl = (ErrorView)bindable;
                ctrl.lblthree.Text = (string)newVal;
            });

        /// <summary>
        /// Follows the same pattern as the label properties, but hands the value to img as its
        /// source, so a null value leaves the image without a source.
        /// </summary>
        public static readonly BindableProperty ErrImageProperty =
        BindableProperty.Create(
            nameof(ErrImage),
            typeof(ImageSource),
            typeof(ErrorView),
            null,
            BindingMode.TwoWay,
            propertyChanged: (bindable, oldVal, newVal) => {
                var ctrl = (ErrorView)bindable;
                ctrl.img.Source = (ImageSource)newVal;
            });

        public static readonly BindableProperty ParentContextProperty =
        BindableProperty.Create(
            nameof(ParentContext),
            typeof(object),
            typeof(ErrorView),
            null,
            BindingMode.TwoWay,
            propertyChanged: OnParentContextPropertyChanged);

        /// <summary>
        /// Ignores null and reference-equal values, then writes the new value back through the
        /// ParentContext setter on the same bindable.
        /// </summary>
        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && newValue != null)
            {
                (bindable as ErrorView).ParentContext = newValue;
            }
        }

        public ErrorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These wrappers only call SetValue and GetValue, so a value set from code, XAML or a
        /// binding reaches the callbacks above by the same path.
        /// </summary>
        public string LblText
        {
            set { SetValue(LblTextProperty, value); }
            get { return (string)GetValue(LblTextProperty); }
        }

        public string LblTwoText
        {
            set { SetValue(LblTwoTextProperty, value); }
            get { return (string)GetValue(LblTwoTextProperty); }
        }

        public string LblThreeText
        {
            set { SetValue(LblThreeTextProperty, value); }
            get { return (string)GetValue(LblThreeTextProperty); }
        }

        public ImageSource ErrImage
        {
            set { SetValue(ErrImageProperty, value); }
            get { return (ImageSource)GetValue(ErrImageProperty); }
        }

        /// <summary>
        /// Typed as object, so any value is accepted and returned without a cast.
        /// </summary>
        public object ParentContext
        {
            set { SetValue(ParentContextProperty, value); }
            get { return GetValue(ParentContextProperty); }
        }
    }
}
