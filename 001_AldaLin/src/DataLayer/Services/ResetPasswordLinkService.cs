/*
 * Asks the server for a password reset link for an email address, sent as the "emailId" query pair
 * on a GET, and returns the parsed ResponseModel.
 */
using AldaLin.DataLayer.RequestProviders;
using AldaLin.DataLayer.ServiceModel;
using AldaLin.Helper;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace AldaLin.DataLayer.Services
{
    public class ResetPasswordLinkService
    {
        private readonly IRequestProvider requestProvider;

        public ResetPasswordLinkService()
        {
            requestProvider = new RequestProvider();
        }

        public async Task<ResponseModel> GetResetPasswordUrl(string emailId)
        {
            string url = UriHelper.CombineUri(CreateParameterUrl(emailId), UriHelper.GetResetPasswordLink());
            // The second argument is null; the email travels only in the query pairs.
            return await requestProvider.GetAsync<ResponseModel>(url, null);
        }

        List<Tuple<string, string>> CreateParameterUrl(string emailId)
        {
            return new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("emailId",emailId)
            };
        }
    }
}
