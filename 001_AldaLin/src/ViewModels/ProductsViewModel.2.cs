namespace AldaLin.ViewModels
{
    public class ProductsViewModel : BaseViewModel
    {
        public interface IProductsView
        {
        }
    }
}
