/*
 * A product tile view gets its owning view model through the bindable ParentContext. When a tile
 * is tapped, it stores the tapped product in the shared application context and asks that view
 * model to open the product detail page. While the shared IsNavigatedtoPDP flag is set, further
 * taps are ignored. Before a tap, ParentContext should hold a ProductsViewModel or a
 * ProductSearchViewModel.
 */
using System;
using AldaLin.AppServices;
using AldaLin.Models;
using AldaLin.ViewModels;
using Xamarin.Forms;

namespace AldaLin.Views.Template.Product
{
    public partial class AllProductTemplate : ContentView
    {
        public AllProductTemplate()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binds two-way by default and starts as null.
        /// </summary>
        public static readonly BindableProperty ParentContextProperty =
           BindableProperty.Create(propertyName: "ParentContext", returnType: typeof(object),
               declaringType: typeof(AllProductTemplate), defaultValue: null,
               defaultBindingMode: BindingMode.TwoWay, propertyChanged: OnParentContextPropertyChanged);

        public object ParentContext
        {
            get { return GetValue(ParentContextProperty); }
            set { SetValue(ParentContextProperty, value); }
        }

        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && newValue != null)
            {
                (bindable as AllProductTemplate).ParentContext = newValue;

            }
        }

        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            if (!AldaLinApplicationContext.Instance.IsNavigatedtoPDP)
            {
                // The flag is raised before navigating, so repeated taps cannot start a second
                // navigation.
                AldaLinApplicationContext.Instance.IsNavigatedtoPDP = true;
                // The tile's product comes from the tapped PancakeView's BindingContext.
                var Product = (ProductsModel)(sender as Xamarin.Forms.PancakeView.PancakeView).BindingContext;
                AldaLinApplicationContext.Instance.UpdateProductDetails(Product);
                // Any ParentContext that is not a ProductsViewModel falls through to the search
                // view model.
                if (GetProductViewModel() != null)
                {
                    GetProductViewModel().NavigateProductDetail();
                }
                else
                {
                    GetProductSearchViewModel().NavigateProductDetail();
                }

            }
        }

        private ProductsViewModel GetProductViewModel()
        {
            // This compares exact types, so a subclass of ProductsViewModel returns null here.
            if (this.ParentContext.GetType() == typeof(ProductsViewModel))
            {
                return (ProductsViewModel)this.ParentContext;
            }
            return null;
        }
        private ProductSearchViewModel GetProductSearchViewModel()
        {
            if (this.ParentContext.GetType() == typeof(ProductSearchViewModel))
            {
                return (ProductSearchViewModel)this.ParentContext;
            }
            return null;
        }

    }
}
