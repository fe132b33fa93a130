/*
 * Fetches product lists from several endpoints. The recommended, favourite and interested lists
 * share GetPEntityOutput and yield PEntityModel items. The general product list can add a "q"
 * filter and goes through GetProductOutput. Every path returns the request provider's result, or
 * null when that result is null.
 */
using AldaLin.DataLayer.Mapper;
using AldaLin.DataLayer.RequestProviders;
using AldaLin.DataLayer.ServiceModel;
using AldaLin.DataLayer.ServiceModels;
using AldaLin.Helper;
using AldaLin.Models;
using AldaLin.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AldaLin.DataLayer.Services
{
    public class ProductsService
    {
        private readonly IRequestProvider requestProvider;
        private ProductMapper mapper;
        public ProductsService()
        {
            requestProvider = new RequestProvider();
        }

        /// <summary>
        /// Takes no query parameters; the endpoint alone selects the list.
        /// </summary>
        public async Task<List<PEntityModel>> GetRecommendedList()
        {
            string url = UriHelper.GetRecommendedProductUrl();
            return await GetPEntityOutput(url);
        }

        public async Task<List<PEntityModel>> GetFavouriteProducts()
        {
            string url = UriHelper.GetfavouriteProductUrl();
            return await GetPEntityOutput(url);
        }

        public async Task<List<PEntityModel>> GetInterestedProducts()
        {
            string url = UriHelper.GetInterestedProductUrl();
            return await GetPEntityOutput(url);
        }


        /// <summary>
        /// A null argument fetches the unfiltered list; any other value, even an empty string, is
        /// sent as the q query value.
        /// </summary>
        public async Task<List<ProductsModel>> GetProducts(string selectProductList = null)
        {
            string url;
            if(selectProductList != null)
                url = UriHelper.CombineUri(CreateFilterwithContact(selectProductList),UriHelper.GetProductUrl());
            else
                url = UriHelper.GetProductUrl();
            return await GetProductOutput(url);
        }
        List<Tuple<string, string>> CreateFilterwithContact(string slectedproductList)
        {
            return new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("q",slectedproductList)
            };
        }
        /// <summary>
        /// The null check passes the provider result through unchanged, so callers must handle null
        /// themselves.
        /// </summary>
        async Task<List<ProductsModel>> GetProductOutput(string url)
        {
            var productList =await requestProvider.GetList<List<ProductsModel>>(url);
            if(productList!=null)
            {
                   return productList;
            }
            return null;
        }

        /// <summary>
        /// Uses the provider's Get rather than GetList; otherwise it matches GetProductOutput.
        /// </summary>
        async Task<List<ProductsModel>> GetOutput(string url)
        {
            var recommendData = await requestProvider.Get<List<ProductsModel>>(url);
            if (recommendData!=null)
            {
               return recommendData;
            }
            return null;
        }

        /// <summary>
        /// Shared by the three PEntity endpoints; only the URL differs between them.
        /// </summary>
        async Task<List<PEntityModel>> GetPEntityOutput(string url)
        {
            var recommendData = await requestProvider.GetList<List<PEntityModel>>(url);
            if (recommendData != null)
            {
                return recommendData;
            }
            return null;
        }


    }
}
