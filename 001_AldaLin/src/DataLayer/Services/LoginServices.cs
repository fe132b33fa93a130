/*
 * Carries the sign-in requests to the server. Visitor login and password change serialize their
 * request models to JSON and post them, expert sign-in exchanges a code for an expert record, and
 * the user detail call looks up the signed-in user by email. That lookup reads the email from
 * UserContext, so a user detail must be stored there before it is called.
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
    public class LoginServices
    {
        private readonly IRequestProvider requestProvider;

        public LoginServices()
        {
            requestProvider = new RequestProvider();
        }

        public async Task<ResponseModel> GetLoginUserAsync(UserLoginRequest login)
        {
            var content = JsonConvert.SerializeObject(login);
            return await requestProvider.PostAsync<ResponseModel>(UriHelper.GetLoginUrl(), content);
        }

        public async Task<ExpertLoggedInUser> GetTokenofExpert(string code)
        {
            // The code is appended directly to the token address rather than added as a query
            // pair.
            string url = UriHelper.GetLoginExpertTokenUrl() + code;
            return await requestProvider.GetAsync<ExpertLoggedInUser>(url);
        }

        public async Task<ResponseModel> ChangePassword(ChangePwdRequestModel changePwd)
        {
            var content = JsonConvert.SerializeObject(changePwd);
            return await requestProvider.PostAsync<ResponseModel>(UriHelper.GetChangePasswordUrl(), content);
        }

        public async Task<UserDetail> GetUserDetailOutput()
        {
            // The email of the user held by UserContext drives the lookup.
            var emailId = UserContext.Instance.GetUeserDetail().emailId;
            string url = UriHelper.CombineUri(CreateParameterUrl(emailId), UriHelper.GetUsrerbyMailUrl());
            return await requestProvider.Get<UserDetail>(url);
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
