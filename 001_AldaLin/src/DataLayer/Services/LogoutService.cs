/*
 * Logs out the current device by POSTing an empty body to the logout endpoint, with the device
 * identity as a query pair, and returns the parsed ResponseModel.
 */
using AldaLin.DataLayer.RequestProviders;
using AldaLin.DataLayer.ServiceModel;
using AldaLin.Helper;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using AldaLin.Interfaces;
using Xamarin.Forms;
namespace AldaLin.DataLayer.Services
{
    public class LogoutService
    {
        private readonly IRequestProvider requestProvider;

        public LogoutService()
        {
            requestProvider = new RequestProvider();
        }

        public async Task<ResponseModel> GetLogout()
        {
            // The identity is the device identifier prefixed with "0_", e.g. ABC becomes 0_ABC;
            // building it needs a registered IDeviceInfo implementation.
            var identity = $"0_{ DependencyService.Get<IDeviceInfo>().GetDeviceIdentifier() }";
            string url = UriHelper.CombineUri(CreatUrl(identity), UriHelper.GetLogout());
            return await requestProvider.PostAsync<ResponseModel>(url, "");
        }

        List<Tuple<string, string>> CreatUrl(string  identity)
        {
            return new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("deviceIdentity",identity)
            };
        }
    }
}
