/*
 * Keeps the request provider given at construction in a private read-only field, and GetApiToken
 * completes immediately with an empty string.
 */
using AldaLin.DataLayer.ServiceModel;
using AldaLin.Models;
using System.Threading.Tasks;

namespace AldaLin.DataLayer.RequestProviders
{
    public class ServiceBase
    {
        private readonly IRequestProvider _Provider;

        public ServiceBase(IRequestProvider provider)
        {
            _Provider = provider;
        }
        protected async Task<string> GetApiToken()
        {
            return "";
        }
    }
}
