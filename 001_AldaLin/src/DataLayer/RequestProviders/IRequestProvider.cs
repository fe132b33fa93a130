using System;
using System.Net.Http;
using System.Threading.Tasks;
using AldaLin.Models;

namespace AldaLin.DataLayer.RequestProviders
{
    /// <summary>
    /// IRequestProvider interface for all the HTTP Request methods
    /// </summary>
    public interface IRequestProvider
    {
        /// <summary>
        /// GET method to communicate with REST API services
        /// </summary>
        /// <typeparam name="TResult">Result type</typeparam>
        /// <param name="uri">Target URI</param>
        /// <param name="token">The security token</param>
        /// <param name="errorHandler">Error Handler for API</param>
        /// <returns>Response from API as <see cref="TResult"/></returns>
         Task<TResult> GetList<TResult>(string uri, string token = null, Action<ErrorResponseModel> errorHandler = null);

        /// <summary>
        /// GET method to communicate with REST API services
        /// </summary>
        /// <typeparam name="TResult">Result type</typeparam>
        /// <param name="uri">Target URI</param>
        /// <param name="token">The security token</param>
        /// <param name="errorHandler">Error Handler for API</param>
        /// <returns>Response from API as <see cref="TResult"/></returns>
        Task<TResult> Get<TResult>(string uri, string token = null, Action<ErrorResponseModel> errorHandler = null);

        /// <summary>
        /// POST method to communicate with REST API services
        /// </summary>
        /// <typeparam name="TResult">Result type</typeparam>
        /// <param name="uri">Target URI</param>
        /// <param name="body">Request body</param>
        /// <param name="token">The security token</param>
        /// <param name="errorHandler">Error Handler for API</param>
        /// <returns>Response from API as <see cref="TResult"/></returns>
        Task<TResult> Post<TResult>(string uri, string body, string token = null, Action<ErrorResponseModel> errorHandler = null);

        /// <summary>
        /// DELETE method to communicate with REST API services
        /// </summary>
        /// <typeparam name="TResult">Result type</typeparam>
        /// <param name="uri">Target URI</param>
        /// <param name="body">Request body</param>
        /// <param name="token">The token</param>
        /// <param name="errorHandler">Error Handler for API</param>
        /// <returns>Response from API as <see cref="TResult"/></returns>
        Task<TResult> Delete<TResult>(string uri, string body, string token = null, Action<ErrorResponseModel> errorHandler = null);

        /// <summary>
        /// The GetAsync.
        /// </summary>
        /// <param name="uri">The uri.</param>
        /// <param name="token">The token.</param>
        /// <typeparam name="TResult"></typeparam>
        /// <returns></returns>
        Task<TResult> GetAsync<TResult>(string uri, string token = null);

        /// <summary>
        /// The PostAsync.
        /// </summary>
        /// <param name="uri">The uri.</param>
        /// <param name="data">The data.</param>
        /// <param name="clientId">The clientId.</param>
        /// <param name="clientSecret">The clientSecret.</param>
        /// <typeparam name="TResult"></typeparam>
        /// <returns></returns>
        Task<TResult> PostAsync<TResult>(string uri, string data, string clientId = null, string clientSecret = null);

        /// <summary>
        /// Uploads the given file to the given URI
        /// </summary>
        /// <typeparam name="TResult">Response type</typeparam>
        /// <param name="uri">Service URI</param>
        /// <param name="body">File content</param>
        /// <returns>Response from API as <see cref="TResult"/></returns>
        Task<TResult> PostFile<TResult>(string uri, MultipartFormDataContent body, string token = null, Action<ErrorResponseModel> errorHandler = null);

        /// <summary>
        /// gets the given file from the given URI
        /// </summary>
        /// <typeparam name="TResult">Response type</typeparam>
        /// <param name="uri">Service URI</param>
        /// <returns>Response from API as <see cref="TResult"/></returns>
        Task<TResult> GetFile<TResult>(string uri, string token = null, Action<ErrorResponseModel> errorHandler = null);
    }
}
