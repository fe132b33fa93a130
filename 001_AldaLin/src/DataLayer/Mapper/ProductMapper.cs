/*
 * Wraps each Product in its own new ProductsModel, keeping input order; an empty input gives an
 * empty list and a null one throws at the foreach.
 */
using AldaLin.Models;
using System.Collections.Generic;

namespace AldaLin.DataLayer.Mapper
{
   public class ProductMapper
    {
        public List<ProductsModel> ProductMappingModel(List<Product> serviceModels)
        {

            List<ProductsModel> productsList = new List<ProductsModel>();


            foreach (var serviceModel in serviceModels)
            {

                var productModel = new ProductsModel();
                productModel.product = serviceModel;
                productsList.Add(productModel);
            }

            return productsList;

        }
    }

}
