/*
 * Fetches visit cards from the home, upcoming and past visit endpoints and posts visit actions
 * (check-in, video completion, pre-visit status, revisit request, survey) to the server. Each
 * method turns its arguments into name-value pairs, joins them to a base address with
 * UriHelper.CombineUri and passes the URL to the request provider made in the constructor. The
 * three list methods share GetOutput, which maps the service records into card models or hands
 * back null when the request yields none. The pre-visit, revisit and survey calls share
 * CreateLabRequestUrl, so they send the same single labRequestId parameter.
 */
using AldaLin.DataLayer.Mapper;
using AldaLin.DataLayer.RequestProviders;
using AldaLin.DataLayer.ServiceModel;
using AldaLin.DataLayer.ServiceModels;
using AldaLin.Helper;
using AldaLin.Models;
using AldaLin.Utility;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AldaLin.DataLayer.Services
{
    public class ExpandablevCardViewService
    {
        private readonly IRequestProvider requestProvider;
        /// <summary>
        /// Turns the service's visit records into the card models the views bind to; GetOutput uses
        /// it.
        /// </summary>
        private ExpandableaCardViewMapper mapper;

        /// <summary>
        /// Each instance builds its own provider and mapper; nothing is passed in.
        /// </summary>
        public ExpandablevCardViewService()
        {
            requestProvider = new RequestProvider();
            mapper = new ExpandableaCardViewMapper();
        }

        public async Task<List<ExpandableCardsviewModel>> GetHomeList()
        {
            return await GetOutput(UriHelper.GetHomeUrl());
        }

        public async Task<List<ExpandableCardsviewModel>> GetUpcomingList()
        {
            return await GetOutput(UriHelper.GetUpcomingVisitsUrl());
        }

        public async Task<List<ExpandableCardsviewModel>> GetPastList()
        {
            return await GetOutput(UriHelper.GetPastVisitsUrl());
        }

        /// <summary>
        /// The status text is sent exactly as given, and the result is the bool the post answers.
        /// </summary>
        public async Task<bool> ChangeCheckInStatus(string partcipantRecId, string status)
        {
            var parameters = new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("partcipantRecId",partcipantRecId),
                new Tuple<string, string>("status",status)
            };
            string url = UriHelper.CombineUri(parameters, UriHelper.GetCheckInUrl());
            // The body is empty because all the data travels in the query built above.
            return await requestProvider.Post<bool>(url, "");
        }

        /// <summary>
        /// The status is fixed to the text of VideoStatus.Complete, so this call can mark a video
        /// watched but never unwatched.
        /// </summary>
        public async Task<bool> ChangeVideoStatusToComplete(string videoId)
        {
            var parameters = new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("videoId",videoId),
                new Tuple<string, string>("status",VideoStatus.Complete.ToString())
            };
            string url = UriHelper.CombineUri(parameters, UriHelper.GetChangeVideoStatusUrl());
            return await requestProvider.Post<bool>(url, "");
        }

        public async Task<bool> ChangePreVisitStatus(string labRequestId)
        {
            string url = UriHelper.CombineUri(CreateLabRequestUrl(labRequestId), UriHelper.GetupdatePrevisitStatusUrl());
            return await requestProvider.Post<bool>(url, "");
        }

        /// <summary>
        /// The agenda must not be null, because its AgendaId is read and turned into text for the
        /// query.
        /// </summary>
        public async Task<AgendaPdf> GetAgendaPdf(AgendaList agenda)
        {
            var parameters = new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("agendaId",agenda.AgendaId.ToString())
            };
            string url = UriHelper.CombineUri(parameters, UriHelper.GetAgendaUrl());
            return await requestProvider.Get<AgendaPdf>(url);
        }

        public async Task<ResponseModel> GetRequestRevisit(string labRequestId)
        {
            string url = UriHelper.CombineUri(CreateLabRequestUrl(labRequestId), UriHelper.GetRequestVisitUrl());
            // Unlike the other posts, this uses PostAsync and answers a ResponseModel instead of a
            // bool.
            return await requestProvider.PostAsync<ResponseModel>(url, "");
        }

        /// <summary>
        /// This posts to the survey address with an empty body and returns the server's bool; it
        /// reads nothing back.
        /// </summary>
        public async Task<bool> GetSurveyCompleted(string labRequestId)
        {
            string url = UriHelper.CombineUri(CreateLabRequestUrl(labRequestId), UriHelper.GetSurveyUrl());
            return await requestProvider.Post<bool>(url, "");
        }

        /// <summary>
        /// Callers must handle null: a null list from the provider is returned as null rather than
        /// as an empty list.
        /// </summary>
        async Task<List<ExpandableCardsviewModel>> GetOutput(string url)
        {
            var visits = await requestProvider.GetList<List<ExpandableCardViewServiceModel>>(url);
            if (visits != null)
            {
                return mapper.ExapandableViewMappingModel(visits);
            }
            return null;
        }

        /// <summary>
        /// Builds a new list on each call holding the single labRequestId pair.
        /// </summary>
        List<Tuple<string, string>> CreateLabRequestUrl(string labRequestId)
        {
            return new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("labRequestId",labRequestId)
            };
        }
    }
}
