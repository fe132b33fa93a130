using AldaLin.Models;
using Xamarin.Forms;

namespace AldaLin.Converters
{
    /// <summary>
    /// Picks the template of a product list item: a list view needs the cell of the small
    /// template, the other lists (the tablet's grids) take the large template; an item that is
    /// not a product entity is shown with the feature template.
    /// </summary>
    public class ProductItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FeatureTemplate { get; set; }

        public DataTemplate SmallTemplate { get; set; }

        public DataTemplate LargeTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (!(item is PEntityModel))
            {
                return FeatureTemplate;
            }
            return container is ListView ? SmallTemplate : LargeTemplate;
        }
    }
}
