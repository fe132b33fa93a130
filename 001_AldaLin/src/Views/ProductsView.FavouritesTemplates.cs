/*
 * Builds the product tiles for the favourites lists. Each tile is an EntityProductTemplate whose
 * ParentContext is bound to the BindingContext of the element named "ProductPage". Each tile also
 * gets its own tap recognizer, which sends the tile's product to EntityProductRecognizer_Tapped.
 * LoadDataTemplateFlex returns the bare tile, sized for a FlexLayout grid. LoadDataTemplate wraps
 * the same tile in a ViewCell for a cell-based list.
 */
using AldaLin.ViewModels;
using AldaLin.Views.Template.Product;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views
{
    public partial class ProductsView : ContentPage, ProductsViewModel.IProductsView
    {
        /// <summary>
        /// FlexBasis(0.5f, true) is relative, half the line, so two tiles share each row. AlignSelf
        /// Start keeps a shorter tile at its own height rather than stretching it to its
        /// neighbour's.
        /// </summary>
        protected object LoadDataTemplateFlex()
        {
            EntityProductTemplate entityProductTemplate = new EntityProductTemplate();
            entityProductTemplate.SetBinding(EntityProductTemplate.ParentContextProperty, new Binding { Source = FindByName("ProductPage"), Path = "BindingContext" });
            entityProductTemplate.Padding = new Thickness(10);
            FlexLayout.SetBasis(entityProductTemplate, new FlexBasis(0.5f, true));
            FlexLayout.SetAlignSelf(entityProductTemplate, FlexAlignSelf.Start);
            TapGestureRecognizer productRecognizer = new TapGestureRecognizer();
            productRecognizer.Tapped += EntityProductRecognizer_Tapped;
            // Path "." binds the parameter to the tile's own binding context, the product of that
            // item, so the tap handler can tell which product was tapped.
            productRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Path = "." });
            entityProductTemplate.GestureRecognizers.Add(productRecognizer);
            return entityProductTemplate;
        }

        /// <summary>
        /// Same tile as LoadDataTemplateFlex but without the flex sizing. It is returned inside a
        /// ViewCell, whose View is the tile.
        /// </summary>
        protected object LoadDataTemplate()
        {
            EntityProductTemplate entityProductTemplate = new EntityProductTemplate();
            entityProductTemplate.SetBinding(EntityProductTemplate.ParentContextProperty, new Binding { Source = FindByName("ProductPage"), Path = "BindingContext" });
            TapGestureRecognizer productRecognizer = new TapGestureRecognizer();
            productRecognizer.Tapped += EntityProductRecognizer_Tapped;
            productRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Path = "." });
            entityProductTemplate.GestureRecognizers.Add(productRecognizer);

            ViewCell view = new ViewCell();
            view.View = entityProductTemplate;
            return view;
        }
    }
}
