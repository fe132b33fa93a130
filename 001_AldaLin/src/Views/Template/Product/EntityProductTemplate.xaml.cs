/*
 * Shows one product entry as a reusable view and turns a tap on it into navigation to the product
 * detail page. The host binds its view model into ParentContext. On a tap, the tapped item's data
 * is copied into a ProductsModel and stored on the shared AldaLinApplicationContext, then the
 * parent view model, products or home, navigates. The shared IsNavigatedtoPDP flag gates the tap
 * handler.
 */
using System;
using AldaLin.AppServices;
using AldaLin.Models;
using AldaLin.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views.Template.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EntityProductTemplate : ContentView
    {
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create(nameof(ParentContext),
                                        typeof(object),
                                        typeof(EntityProductTemplate),
                                        default(object),
                                        propertyChanged: OnParentContextPropertyChanged);
        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }

        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && newValue != null)
            {
                (bindable as EntityProductTemplate).ParentContext = newValue;
            }
        }

        public EntityProductTemplate()
        {
            InitializeComponent();
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The flag is set before navigating, so further taps do nothing while it stays true.
            if (!AldaLinApplicationContext.Instance.IsNavigatedtoPDP)
            {
                AldaLinApplicationContext.Instance.IsNavigatedtoPDP = true;

                // The sender must be the PancakeView whose BindingContext is a PEntityModel, or
                // this cast throws InvalidCastException.
                PEntityModel pEntity = (PEntityModel)((Xamarin.Forms.PancakeView.PancakeView)sender).BindingContext;
                ProductsModel _pDetails = new ProductsModel()
                {
                    product = pEntity.PEntity.product,
                    isFav = pEntity.IsFav,
                    isPoi = pEntity.IsPoi
                };

                // The details are stored before either NavigateProductDetail call runs, so they
                // are already in place when navigation starts.
                AldaLinApplicationContext.Instance.UpdateProductDetails(_pDetails);

                if (GetProductViewModel() != null)
                {
                    GetProductViewModel().NavigateProductDetail();
                }
                else
                {
                    // This is the fallback when the parent is not a ProductsViewModel.
                    GetHomeViewModel().NavigateProductDetail();
                }
            }
        }

        ProductsViewModel GetProductViewModel()
        {
            // This is an exact type match, so an instance of a subclass returns null.
            if (ParentContext.GetType() == typeof(ProductsViewModel))
            {
                return (ProductsViewModel)ParentContext;
            }
            return null;
        }

        HomePageViewModel GetHomeViewModel()
        {
            if (ParentContext.GetType() == typeof(HomePageViewModel))
            {
                return (HomePageViewModel)ParentContext;
            }
            return null;
        }
    }
}
