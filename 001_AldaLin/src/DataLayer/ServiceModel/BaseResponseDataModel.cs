/*
 * Describes the server's response envelope (request echo, timestamp, numeric code and status
 * text), with two subclasses that read the "data" field either as an object carrying a message or
 * as a bare string.
 */
using Newtonsoft.Json;

namespace AldaLin.DataLayer.ServiceModel
{
    public class BaseResponseDataModel
    {
        public BaseResponseDataModel()
        {
        }

        public Request request { get; set; }

        public string timestamp { get; set; }

        public int code { get; set; }

        public string status { get; set; }

        /// <summary>
        /// Newtonsoft skips this property both ways, so only code can fill it, never the JSON.
        /// </summary>
        [JsonIgnore]
        public ErrorDataModel Error { get; set; }
    }

    public class Request
    {
        public string id { get; set; }
        public string timestamp { get; set; }
    }


    public class ErrorDataModel
    {
        [JsonProperty("message")]
        public string Message { get; set; }
    }

    public class ErrorResponse : BaseResponseDataModel
    {
        [JsonProperty("data")]
        public ErrorDataModel ErrorData { get; set; }
    }

    public class UnAuthorisedResponse : BaseResponseDataModel
    {
        [JsonProperty("data")]
        public string ErrorMessage { get; set; }
    }
}
