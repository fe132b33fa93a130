/*
 * Fetches products related to a given name by sending it as the "name" query pair to the
 * related-products endpoint, and returns the provider's list or null.
 */
using AldaLin.AppServices;
using AldaLin.DataLayer.RequestProviders;
using AldaLin.DataLayer.ServiceModel;
using AldaLin.Helper;
using AldaLin.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AldaLin.DataLayer.Services
{
    public class RelatedProductService
    {
        private readonly IRequestProvider requestProvider;

        public RelatedProductService()
        {
            requestProvider = new RequestProvider();
        }

        public async Task<List<ProductsModel>> GetRelatedProducts(string productName)
        {
            string url = UriHelper.CombineUri(CreateFilterwithContact(productName), UriHelper.GetRelatedProducts());
            return await GetProductOutput(url);
        }

        /// <summary>
        /// The null check changes nothing: the result is the provider's list or null, and callers
        /// must handle the null case.
        /// </summary>
        async Task<List<ProductsModel>> GetProductOutput(string url)
        {
            var relatedproductlist = await requestProvider.GetList<List<ProductsModel>>(url);
            if (relatedproductlist != null)
            {
                return relatedproductlist;
            }
            return null;
        }

        /// <summary>
        /// Builds the single query pair that carries the product name to the endpoint.
        /// </summary>
        List<Tuple<string, string>> CreateFilterwithContact(string productName)
        {
            return new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("name",productName)
            };
        }
    }
}
