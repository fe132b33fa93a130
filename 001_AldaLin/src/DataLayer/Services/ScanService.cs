/*
 * Looks up data for a scanned barcode by POSTing an empty body to the scan endpoint, with the code
 * as the "barCode" query pair, and returns the parsed ResponseModel.
 */
using AldaLin.DataLayer.RequestProviders;
using AldaLin.DataLayer.ServiceModel;
using AldaLin.Helper;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace AldaLin.DataLayer.Services
{
    public class ScanService
    {
        private readonly IRequestProvider requestProvider;

        public ScanService()
        {
            requestProvider = new RequestProvider();
        }

        public async Task<ResponseModel> GetScanData(string barcode)
        {
            string url = UriHelper.CombineUri(CreateUrl(barcode), UriHelper.GetScanUrl());
            return await requestProvider.PostAsync<ResponseModel>(url, "");
        }

        /// <summary>
        /// The barcode is sent as given, with no trimming or validation.
        /// </summary>
        List<Tuple<string, string>> CreateUrl(string barcode)
        {
            return new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("barCode",barcode)
            };
        }
    }
}
