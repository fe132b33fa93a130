using System;
using AldaLin.Models;
using AldaLin.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AldaLin.Views.Template
{
    /// <summary>
    /// The products filter: the segments and technologies of the page's view model, each
    /// ticked or unticked with a tap, which adds or removes its filter token.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductFilterPopup : ContentView
    {
        /// <summary>
        /// The filter type of a segment token.
        /// </summary>
        private const int SegmentFilter = 0;

        /// <summary>
        /// The filter type of a technology token.
        /// </summary>
        private const int TechnologyFilter = 1;

        public ProductFilterPopup()
        {
            InitializeComponent();
        }

        private void Segment_Tapped(object sender, EventArgs e)
        {
            var segment = (SegmentType)((View)sender).BindingContext;
            segment.IsChecked = !segment.IsChecked;
            CreateTokenView(new FilterType { FilterName = segment.segment, type = SegmentFilter, IsChecked = segment.IsChecked });
        }

        private void Technology_Tapped(object sender, EventArgs e)
        {
            var technology = (TechnologyType)((View)sender).BindingContext;
            technology.IsChecked = !technology.IsChecked;
            CreateTokenView(new FilterType { FilterName = technology.technology, type = TechnologyFilter, IsChecked = technology.IsChecked });
        }

        private void CreateTokenView(FilterType filterType)
        {
            if (BindingContext is ProductsViewModel productsViewModel)
            {
                productsViewModel.CreateTokenView(filterType);
            }
            else if (BindingContext is ProductSearchViewModel productSearchViewModel)
            {
                productSearchViewModel.CreateTokenView(filterType);
            }
        }
    }
}
