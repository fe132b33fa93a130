/*
 * Two JSON result shapes: one with a single payload, and one for lists that adds page and item
 * counts; both carry a success flag, a message and an HTTP status code.
 */
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;

namespace AldaLin.DataLayer.ServiceModel
{
    public class ResponseModel
    {
        [JsonProperty("status")]
        public bool Status { get; set; }

        [JsonProperty("data")]
        public object Data { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// Without a string enum converter, Newtonsoft writes and reads this as the numeric code,
        /// e.g. 404 for NotFound.
        /// </summary>
        [JsonProperty("statusCode")]
        public HttpStatusCode StatusCode { get; set; }
    }
   
        public class ResponseModelForList
        {
            [JsonProperty("status")]
            public bool Status { get; set; }

            [JsonProperty("data")]
            public List<object> Data { get; set; }

            [JsonProperty("message")]
            public string Message { get; set; }

            [JsonProperty("statusCode")]
            public HttpStatusCode StatusCode { get; set; }

            [JsonProperty("totalPages")]
            public int totalPages { get; set; }

            [JsonProperty("count")]
            public int count { get; set; }
        }
}
