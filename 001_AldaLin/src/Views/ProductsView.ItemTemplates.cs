/*
 * Builds the products page's item templates in code: the removable filter chips, and the product
 * tiles for the list and grid layouts. Each template is a DataTemplate factory, so every item gets
 * a fresh view tree and fresh tap recognizers. Every tap passes the item's own binding context as
 * the command parameter to a handler of this page. Styles and colours come through
 * FindStaticResource, which looks in the page's resources before the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AldaLin.ViewModels;
using AldaLin;
using AldaLin.Views.Template;
using AldaLin.Views.Template.Product;
using FFImageLoading.Forms;
using Xamarin.Essentials;

namespace AldaLin.Views
{
    public partial class ProductsView : ContentPage,ProductsViewModel.IProductsView
    { 
        /// <summary>
        /// The page's own dictionary is checked first, so a page resource hides an application
        /// resource with the same key. It returns null when neither dictionary holds the key or the
        /// application is not set.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// A chip for one applied filter: its FilterName label next to a cross image. Tapping the
        /// cross sends the filter item to RemoveFilterTapGestureRecognizer_Tapped.
        /// </summary>
        private DataTemplate CreateFilterItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var filterName = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Style = (Style)FindStaticResource("WhiteMediumLabelNomalStyle")
                };
                // The binding is relative to the chip's binding context, which is one filter item
                // of the list.
                filterName.SetBinding(Label.TextProperty, new Binding("FilterName"));

                var removeTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                removeTap.Tapped += RemoveFilterTapGestureRecognizer_Tapped;
                removeTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

                var removeImage = new CachedImage
                {
                    IsEnabled = true,
                    Source = "crossMark.png",
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // The recognizer sits on the image only, so tapping the filter name does not
                // remove the filter.
                removeImage.GestureRecognizers.Add(removeTap);

                var content = new StackLayout
                {
                    Spacing = 20,
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(15, 7)
                };
                content.Children.Add(filterName);
                content.Children.Add(removeImage);

                // The rounded DarkBlue background (corner radius 18, no shadow) holds the name and
                // cross, which are padded 15 across and 7 down.
                return new Xamarin.Forms.PancakeView.PancakeView
                {
                    CornerRadius = new CornerRadius(18),
                    HorizontalOptions = LayoutOptions.Fill,
                    BackgroundColor = (Color)FindStaticResource("DarkBlue"),
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(0),
                    HasShadow = false,
                    Content = content
                };
            });
        }

        /// <summary>
        /// A product tile for the list layout. The tile's binding context is the product, while
        /// ParentContext is bound to the page's own BindingContext (source: this), which gives the
        /// tile the page's view model as well.
        /// </summary>
        private DataTemplate CreateProductItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var product = new AllProductTemplate();
                product.SetBinding(AllProductTemplate.ParentContextProperty, new Binding("BindingContext", source: this));

                var productTap = new TapGestureRecognizer();
                productTap.Tapped += ProductRecognizer_Tapped;
                productTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                product.GestureRecognizers.Add(productTap);

                return product;
            });
        }

        /// <summary>
        /// The same tile set up for a FlexLayout grid. Padding 10 spaces the tiles, the relative
        /// 0.5 basis puts two in each row, and AlignSelf Start keeps each tile at its own height.
        /// </summary>
        private DataTemplate CreateProductGridItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var product = new AllProductTemplate();
                product.SetBinding(AllProductTemplate.ParentContextProperty, new Binding("BindingContext", source: this));
                product.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(10));
                FlexLayout.SetBasis(product, new FlexBasis(0.5f, true));
                FlexLayout.SetAlignSelf(product, FlexAlignSelf.Start);

                var productTap = new TapGestureRecognizer();
                productTap.Tapped += ProductRecognizer_Tapped;
                // The command parameter is the product itself, which ProductRecognizer_Tapped
                // receives for the tapped tile.
                productTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                product.GestureRecognizers.Add(productTap);

                return product;
            });
        }
    }
}
