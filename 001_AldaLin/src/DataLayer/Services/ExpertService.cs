/*
 * Loads pages of experts and one expert's profile image from the server. Both calls turn their
 * arguments into name-value pairs, join them to a base address with UriHelper.CombineUri and hand
 * the URL to a RequestProvider the constructor creates.
 */
using AldaLin.DataLayer.RequestProviders;
using AldaLin.Helper;
using AldaLin.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AldaLin.DataLayer.Services
{
    public class ExpertService
    {
        private readonly IRequestProvider requestProvider;

        public ExpertService()
        {
            requestProvider = new RequestProvider();
        }

        /// <summary>
        /// One page of experts, sorted by "userName ascending" or "userName desc" and searched
        /// by the text given (none: every expert).
        /// </summary>
        public async Task<List<ExpertModel>> GetExperts(int page, int pageSize, string sort, string search)
        {
            // For example page 2, size 20 and search "lab" give the pairs page=2, size=20, the
            // sort text as given and q=lab.
            string url = UriHelper.CombineUri(CreateExpertsUrl(page, pageSize, sort, search), UriHelper.GetExperts());
            return await requestProvider.GetList<List<ExpertModel>>(url);
        }

        public async Task<ExpertModel> GetExpertProfileImage(string userId)
        {
            string url = UriHelper.CombineUri(CreateImageUrl(userId), UriHelper.GetExpertImageUrl());
            // The answer is read as an ExpertModel, so the picture arrives in its ProfileImgData.
            return await requestProvider.Get<ExpertModel>(url);
        }

        /// <summary>
        /// Page and size go as their number text; sort and search are passed unchanged.
        /// </summary>
        List<Tuple<string, string>> CreateExpertsUrl(int page, int pageSize, string sort, string search)
        {
            return new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("page",page.ToString()),
                new Tuple<string, string>("size",pageSize.ToString()),
                new Tuple<string, string>("sort",sort),
                new Tuple<string, string>("q",search)
            };
        }

        List<Tuple<string, string>> CreateImageUrl(string userId)
        {
            return new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("userId",userId)
            };
        }
    }
}
