/*
 * Loads the segment and technology lists offered as filters, and the products that match a chosen
 * set of them. The chosen filters are split by their type number into two comma-joined name lists,
 * sent as the segments and technologies query pairs to the product address.
 */
using AldaLin.DataLayer.RequestProviders;
using AldaLin.Helper;
using AldaLin.Models;
using AldaLin.Utility.Enum;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace AldaLin.DataLayer.Services
{
    public class FilterService
    {
        private readonly IRequestProvider requestProvider;

        public FilterService()
        {
            requestProvider = new RequestProvider();
        }

        public async Task<List<SegmentType>> GetSegementList()
        {
            return await requestProvider.GetList<List<SegmentType>>(UriHelper.GetSegmentsListUrl());
        }

        public async Task<List<TechnologyType>> GetTechnologyList()
        {
            return await requestProvider.GetList<List<TechnologyType>>(UriHelper.GetTechnologyListUrl());
        }

        public async Task<List<ProductsModel>> GetProductsBySegmentTechnology(ObservableCollection<FilterType> filters)
        {
            // The filter collection must not be null, since JoinNames enumerates it.
            string url = UriHelper.CombineUri(CreateFilterUrl(filters), UriHelper.GetProductBySegmentTechnologyUrl());
            return await requestProvider.GetList<List<ProductsModel>>(url);
        }

        /// <summary>
        /// Segments (type 0) and technologies (type 1), each a comma separated list of names.
        /// </summary>
        List<Tuple<string, string>> CreateFilterUrl(ObservableCollection<FilterType> filters)
        {
            // Both pairs are always sent; a type with no chosen filters is sent as an empty
            // string.
            return new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("segments", JoinNames(filters, (int)FilterTypeEnum.Segment)),
                new Tuple<string, string>("technologies", JoinNames(filters, (int)FilterTypeEnum.Technology))
            };
        }

        string JoinNames(ObservableCollection<FilterType> filters, int type)
        {
            // Keeps filters whose type equals the given number, in collection order, joined by
            // commas with no spaces; chosen segments A and B give "A,B".
            return string.Join(",", filters.Where(o => o.type == type).Select(o => o.FilterName));
        }
    }
}
