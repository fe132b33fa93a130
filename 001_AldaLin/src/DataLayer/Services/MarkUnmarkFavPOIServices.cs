/*
 * Marks and unmarks favourites and points of interest. Each method serializes the same
 * FavouriteModel to JSON and sends it, using POST to mark and DELETE with a body to unmark, and
 * returns the server's boolean.
 */
using AldaLin.DataLayer.RequestProviders;
using AldaLin.DataLayer.ServiceModel;
using AldaLin.Helper;
using AldaLin.Models;
using AldaLin.Utility;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace AldaLin.DataLayer.Services
{
    public class MarkUnmarkFavPOIServices
    {
        private readonly IRequestProvider requestProvider;
        private string Id;

        public MarkUnmarkFavPOIServices()
        {
            requestProvider = new RequestProvider();
        }

        public async Task<bool> MarkFav(FavouriteModel favourite)
        {
            var content = JsonConvert.SerializeObject(favourite);
            return await requestProvider.Post<bool>(UriHelper.GetMarkFavouriteUrl(), content);
        }

        public async Task<bool> UnMarkFav(FavouriteModel favourite)
        {
            var content = JsonConvert.SerializeObject(favourite);
            // The URL carries no identifier here, so the JSON body alone describes the item to
            // unmark.
            return await requestProvider.Delete<bool>(UriHelper.GetUnMarkFavouriteUrl(), content);
        }

        /// <summary>
        /// The POI calls reuse FavouriteModel; only the endpoint differs from the favourite calls.
        /// </summary>
        public async Task<bool> MarkPOI(FavouriteModel favourite)
        {
            var content = JsonConvert.SerializeObject(favourite);
            return await requestProvider.Post<bool>(UriHelper.GetMarkPOIUrl(), content);
        }

        public async Task<bool> UnMarkPOI(FavouriteModel favourite)
        {
            var content = JsonConvert.SerializeObject(favourite);
            return await requestProvider.Delete<bool>(UriHelper.GetUnMarkPOIUrl(), content);
        }
    }
}
