using AldaLin.ViewModels;
using Xamarin.Forms;

namespace AldaLin.Views
{
    public partial class ProductsView : ContentPage, ProductsViewModel.IProductsView
    {
    }
}
