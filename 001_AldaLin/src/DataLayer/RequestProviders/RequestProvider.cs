/*
 * Sends the app's HTTP calls and turns JSON replies into typed results, returning default(TResult)
 * instead of throwing when the device is offline, the server fails or a handled exception occurs.
 * Most methods share one path: check connectivity, build a fresh HttpClient that carries the
 * stored bearer token, send, read the body, then either unwrap a Status/Data envelope and re-read
 * Data as TResult, or hand the reply to HandleFailureResponse. HttpError and HandleFailureResponse
 * share AldaLinApplicationContext.Instance.serviceAlertPopup, which lets only the first error
 * while it is false show an alert and which this class never clears. An unauthorized reply clears
 * user data and swaps the main page for the login view.
 */
using AldaLin.AppServices;
using AldaLin.DataLayer.ServiceModel;
using AldaLin.Helper;
using AldaLin.Models;
using AldaLin.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AldaLin.DataLayer.RequestProviders
{
    public class RequestProvider : IRequestProvider
    {
        /// <summary>
        /// Every TResult deserialization here uses these settings; the intermediate serialization
        /// of Data uses the library defaults.
        /// </summary>
        private readonly JsonSerializerSettings _serializerSettings;

        public RequestProvider()
        {
            // camelCase names match the service's JSON, nulls are left out when writing, and dates
            // are treated as UTC.
            _serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver(),
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                NullValueHandling = NullValueHandling.Ignore
            };

            _serializerSettings.Converters.Add(new StringEnumConverter());
            // Dates are written and read day-first with 24-hour time, in the form "dd-MM-yyyy
            // HH:mm:ss" set below, and enums are read and written as their names.
            _serializerSettings.Converters.Add(new IsoDateTimeConverter
            {
                DateTimeFormat = "dd-MM-yyyy HH:mm:ss"
            });
        }

        #region for get Applications
        /// <summary>
        /// Reads the reply as a ResponseModelForList envelope; when Status is true, Data is turned
        /// back into JSON and read again as TResult. A false Status returns default(TResult) with
        /// no alert.
        /// </summary>
        public async Task<TResult> GetList<TResult>(string uri, string token = null, Action<ErrorResponseModel> errorHandler = null)
        {
            try
            {
                // Passing blank url as of no tenant id functionality in the current project.
                if (NetworkHelper.CheckInternet())
                {
                    // Offline devices skip the request and get default(TResult) with no alert.
                    HttpClient httpClient = CreateHttpClient("");
                    // This GET observes the shared AldaLinApplicationContext.cancellationtoken;
                    // cancelling it lands in the OperationCanceledException catch and returns
                    // default without an alert.
                    HttpResponseMessage response = await httpClient.GetAsync(uri, AldaLinApplicationContext.cancellationtoken);
                    // The body is read before the status check, so HandleFailureResponse receives
                    // it on failure too.
                    string serialized = await response.Content.ReadAsStringAsync();

                    if (response.IsSuccessStatusCode)
                    {
                        var responseModel = JsonConvert.DeserializeObject<ResponseModelForList>(serialized, _serializerSettings);
                        if (responseModel.Status)
                        {
                            // Data is re-serialized because the envelope holds it untyped; reading
                            // it again yields the concrete TResult.
                            var data = JsonConvert.SerializeObject(responseModel.Data);
                            // The final deserialization runs on the thread pool, keeping large
                            // payloads off the caller's thread.
                            return await Task.Run(() =>
                            {
                                return JsonConvert.DeserializeObject<TResult>(data, _serializerSettings);
                            });
                        }
                        else
                        {
                            return default(TResult);
                        }
                    }
                    else
                    {
                        return await HandleFailureResponse<TResult>(serialized, response);
                    }
                }
                else
                {
                    return default(TResult);
                }
            }
            catch (HttpRequestException hre)
            {
                // HttpError is not awaited, so default is returned while its alert may still be on
                // screen.
                HttpError(hre);
                return default(TResult);
            }
            catch (JsonException jsonException)
            {
                // Malformed JSON shows the exception message directly, without consulting the
                // serviceAlertPopup gate.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", jsonException.Message, "Cancel");
                return default(TResult);
            }
            catch (System.OperationCanceledException exc)
            {
                return default(TResult);
            }
        }
        #endregion

        #region for get BaseAgendaItemController
        /// <summary>
        /// Same flow as GetList, but the envelope is read as ResponseModel; a false Status also
        /// returns default silently.
        /// </summary>
        public async Task<TResult> Get<TResult>(string uri, string token = null, Action<ErrorResponseModel> errorHandler = null)
        {
            try
            {
                // Passing blank url as of no tenant id functionality in the current project.
                if (NetworkHelper.CheckInternet())
                {
                    HttpClient httpClient = CreateHttpClient("");
                    HttpResponseMessage response = await httpClient.GetAsync(uri, AldaLinApplicationContext.cancellationtoken);
                    string serialized = await response.Content.ReadAsStringAsync();

                    if (response.IsSuccessStatusCode)
                    {
                        var responseModel = JsonConvert.DeserializeObject<ResponseModel>(serialized, _serializerSettings);
                        if (responseModel.Status)
                        {
                            var data = JsonConvert.SerializeObject(responseModel.Data);
                            return await Task.Run(() =>
                            {
                                return JsonConvert.DeserializeObject<TResult>(data, _serializerSettings);
                            });
                        }
                        else
                        {
                            return default(TResult);
                        }
                    }
                    else
                    {
                        return await HandleFailureResponse<TResult>(serialized, response);
                    }
                }
                else
                {
                    return default(TResult);
                }
            }
            catch (HttpRequestException hre)
            {
                HttpError(hre);
                return default(TResult);
            }
            catch (JsonException jsonException)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", jsonException.Message, "Cancel");
                return default(TResult);
            }
            catch (System.OperationCanceledException exc)
            {
                return default(TResult);
            }
        }
        #endregion for baseAgendaItem

        #region for post visitName
        /// <summary>
        /// Sends body unchanged with a JSON content type and, unlike the GET calls, without the
        /// shared cancellation token.
        /// </summary>
        public async Task<TResult> Post<TResult>(string uri, string body, string token = null, Action<ErrorResponseModel> errorHandler = null)
        {
            try
            {
                // Passing blank url as of no tenant id functionality in the current project.
                if (NetworkHelper.CheckInternet())
                {
                    HttpClient httpClient = CreateHttpClient("");
                    var content = new StringContent(body);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    HttpResponseMessage response = await httpClient.PostAsync(uri, content);
                    string serialized = await response.Content.ReadAsStringAsync();

                    if (response.IsSuccessStatusCode)
                    {
                        var responseModel = JsonConvert.DeserializeObject<ResponseModel>(serialized, _serializerSettings);
                        if (responseModel.Status)
                        {
                            // When Data is null the Status flag itself becomes the result, so a
                            // caller asking for bool receives true.
                            if (responseModel.Data != null)
                            {
                                var data = JsonConvert.SerializeObject(responseModel.Data);
                                return await Task.Run(() =>
                                {
                                    return JsonConvert.DeserializeObject<TResult>(data, _serializerSettings);
                                });
                            }
                            else
                            {
                                var data = JsonConvert.SerializeObject(responseModel.Status);
                                return await Task.Run(() =>
                                {
                                    return JsonConvert.DeserializeObject<TResult>(data, _serializerSettings);
                                });
                            }
                        }
                        else
                        {
                            // This branch has a success status code, so HandleFailureResponse
                            // takes its last branch and shows the connection message, subject to
                            // the alert gate.
                            return await HandleFailureResponse<TResult>(serialized, response);
                        }
                    }
                    else
                    {
                        return await HandleFailureResponse<TResult>(serialized, response);
                    }
                }
                else
                {
                    return default(TResult);
                }
            }
            catch (HttpRequestException exc)
            {
                HttpError(exc);
                return default(TResult);
            }
            catch (JsonException jsonException)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", jsonException.Message, "Cancel");
                return default(TResult);
            }
            catch (System.OperationCanceledException exc)
            {
                return default(TResult);
            }
        }
        #endregion for post

        #region for postFile
        /// <summary>
        /// Posts multipart content; only the envelope's Status flag comes back as TResult, so a
        /// bool TResult gets it and Data is dropped.
        /// </summary>
        public async Task<TResult> PostFile<TResult>(string uri, MultipartFormDataContent body, string token = null, Action<ErrorResponseModel> errorHandler = null)
        {
            try
            {
                // Passing blank url as of no tenant id functionality in the current project.
                if (NetworkHelper.CheckInternet())
                {
                    HttpClient httpClient = CreateHttpClient("");
                    HttpResponseMessage response = await httpClient.PostAsync(uri, body);
                    string serialized = await response.Content.ReadAsStringAsync();

                    if (response.IsSuccessStatusCode)
                    {
                        var responseModel = JsonConvert.DeserializeObject<ResponseModel>(serialized, _serializerSettings);
                        // Status is not checked first, so false comes back as false rather than as
                        // a failure alert.
                        var data = JsonConvert.SerializeObject(responseModel.Status);
                        return await Task.Run(() =>
                        {
                            return JsonConvert.DeserializeObject<TResult>(data, _serializerSettings);
                        });
                    }
                    else
                    {
                        return await HandleFailureResponse<TResult>(serialized, response);
                    }
                }
                else
                {
                    return default(TResult);
                }
            }
            catch (HttpRequestException hre)
            {
                HttpError(hre);
                return default(TResult);
            }
            catch (JsonException jsonException)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", jsonException.Message, "Cancel");
                return default(TResult);
            }
            catch (System.OperationCanceledException exc)
            {
                return default(TResult);
            }
        }
        #endregion for postFile

        #region for GetFile
        /// <summary>
        /// No envelope is unwrapped and the shared cancellation token is not used.
        /// </summary>
        public async Task<TResult> GetFile<TResult>(string uri, string token = null, Action<ErrorResponseModel> errorHandler = null)
        {
            try
            {
                // Passing blank url as of no tenant id functionality in the current project.
                if (NetworkHelper.CheckInternet())
                {
                    HttpClient httpClient = CreateHttpClient("");
                    HttpResponseMessage response = await httpClient.GetAsync(uri);
                    string serialized = await response.Content.ReadAsStringAsync();

                    if (response.IsSuccessStatusCode)
                    {
                        // The body is wrapped as a JSON string literal, so GetFile<string> returns
                        // the body text unchanged.
                        var data = JsonConvert.SerializeObject(serialized);
                        return await Task.Run(() =>
                        {
                            return JsonConvert.DeserializeObject<TResult>(data, _serializerSettings);
                        });
                    }
                    else
                    {
                        return await HandleFailureResponse<TResult>(serialized, response);
                    }
                }
                else
                {
                    return default(TResult);
                }
            }
            catch (HttpRequestException hre)
            {
                HttpError(hre);
                return default(TResult);
            }
            catch (JsonException jsonException)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", jsonException.Message, "Cancel");
                return default(TResult);
            }
            catch (System.OperationCanceledException exc)
            {
                return default(TResult);
            }
        }
        #endregion for GetFile

        #region for token get
        /// <summary>
        /// Deserializes the whole body straight into TResult with no Status/Data envelope; the
        /// token argument plays no part, as CreateHttpClient supplies the header.
        /// </summary>
        public async Task<TResult> GetAsync<TResult>(string uri, string token = "")
        {
            try
            {
                // Passing blank url as of no tenant id functionality in the current project.
                if (NetworkHelper.CheckInternet())
                {
                    HttpClient httpClient = CreateHttpClient("");


                    HttpResponseMessage response = await httpClient.GetAsync(uri);
                    var content = await response.Content.ReadAsStringAsync();

                    if (response.IsSuccessStatusCode)
                    {
                        return await Task.Run(() =>
                        {
                            return JsonConvert.DeserializeObject<TResult>(content, _serializerSettings);
                        });
                    }
                    else
                    {
                        return await HandleFailureResponse<TResult>(content, response);
                    }
                }
                else
                {
                    return default(TResult);
                }
            }
            catch (HttpRequestException hre)
            {
                HttpError(hre);
                return default(TResult);
            }
            catch (JsonException jsonException)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", jsonException.Message, "Cancel");
                return default(TResult);
            }
            catch (System.OperationCanceledException exc)
            {
                return default(TResult);
            }
        }
        #endregion for token get

        #region for token post
        /// <summary>
        /// The only call that passes uri to CreateHttpClient, so a uri containing the login URL is
        /// sent without a bearer header.
        /// </summary>
        public async Task<TResult> PostAsync<TResult>(string uri, string data, string token = null, string clientSecret = null)
        {
            try
            {
                // Passing blank url as of no tenant id functionality in the current project.
                if (NetworkHelper.CheckInternet())
                {
                    HttpClient httpClient = CreateHttpClient(uri);

                    var content = new StringContent(data);
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    HttpResponseMessage response = await httpClient.PostAsync(uri, content);
                    var output = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                    {
                        // As in GetAsync, the body is read directly as TResult with no envelope.
                        return await Task.Run(() =>
                               JsonConvert.DeserializeObject<TResult>(output, _serializerSettings));
                    }
                    else
                    {
                        return await HandleFailureResponse<TResult>(output, response);
                    }
                }
                else
                {
                    return default(TResult);
                }
            }
            catch (HttpRequestException hre)
            {
                HttpError(hre);
                return default(TResult);
            }
            catch (JsonException jsonException)
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Alert", jsonException.Message, "Cancel");
                return default(TResult);
            }
            catch (System.OperationCanceledException exc)
            {
                return default(TResult);
            }
        }
        #endregion for token post

        #region for delete
        /// <summary>
        /// Deletes with a JSON body sent through SendAsync on a hand-built request.
        /// </summary>
        public async Task<TResult> Delete<TResult>(string uri, string body, string token = null, Action<ErrorResponseModel> errorHandler = null)
        {
            try
            {
                // Passing blank url as of no tenant id functionality in the current project.
                if (NetworkHelper.CheckInternet())
                {
                    HttpClient httpClient = CreateHttpClient("");
                    // new Uri needs an absolute uri and throws UriFormatException otherwise; that
                    // exception is not among the caught types and reaches the caller.
                    HttpRequestMessage request = new HttpRequestMessage()
                    {
                        Content = new StringContent(body, Encoding.UTF8, "application/json"),
                        Method = HttpMethod.Delete,
                        RequestUri = new System.Uri(uri),
                    };
                    HttpResponseMessage response = await httpClient.SendAsync(request);
                    string serialized = await response.Content.ReadAsStringAsync();

                    if (response.IsSuccessStatusCode)
                    {
                        var responseModel = JsonConvert.DeserializeObject<ResponseModel>(serialized, _serializerSettings);
                        if (responseModel.Status)
                        {
                            // As in Post, a null Data returns the Status flag as the result.
                            if (responseModel.Data != null)
                            {
                                var data = JsonConvert.SerializeObject(responseModel.Data);
                                return await Task.Run(() =>
                                {
                                    return JsonConvert.DeserializeObject<TResult>(data, _serializerSettings);
                                });
                            }
                            else
                            {
                                var data = JsonConvert.SerializeObject(responseModel.Status);
                                return await Task.Run(() =>
                                {
                                    return JsonConvert.DeserializeObject<TResult>(data, _serializerSettings);
                                });
                            }
                        }
                        else
                        {
                            // A false Status returns default silently, as Get does, whereas Post
                            // raises an alert.
                            return default(TResult);
                        }
                    }
                    else
                    {
                        return await HandleFailureResponse<TResult>(serialized, response);
                    }
                }
                else
                {
                    return default(TResult);
                }
            }
            catch (HttpRequestException exc)
            {
                HttpError(exc);
                return default(TResult);
            }
            catch (JsonException jsonException)
            {
                // Same handling as the other methods, only with "Warning" as the alert title.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", jsonException.Message, "Cancel");
                return default(TResult);
            }
            catch (System.OperationCanceledException exc)
            {
                return default(TResult);
            }
        }
        #endregion for delete

        #region For HttpErrorHandling
        /// <summary>
        /// Chooses a message by searching the exception text for status codes and phrases. Being
        /// async void, it runs fire-and-forget: the calling catch has already returned
        /// default(TResult) while the alert shows, and the caller never sees exceptions raised in
        /// here.
        /// </summary>
        private async void HttpError(
            HttpRequestException ex)
        {
            // The flag is set before the first await, so a second error arriving while the alert
            // is open finds it already true and stays silent.
            if (!AldaLinApplicationContext.Instance.serviceAlertPopup)
            {
                AldaLinApplicationContext.Instance.serviceAlertPopup = true;
                // Matching is by substring, so any message holding "500" anywhere, even inside
                // another number, takes this branch; a "502" message gets the same text through
                // the next branch.
                if (ex.Message.Contains("500") || ex.Message.Contains("503") ||
                    ex.Message.Contains("No such host is known"))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "We are unable to log you in at the moment.Try again later", "Ok");
                }
                else if (ex.Message.Contains("502"))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "We are unable to log you in at the moment.Try again later", "Ok");
                }
                else if (ex.Message.Contains("401"))
                {
                    // Cancels the shared source if one exists, clears stored user data, alerts,
                    // and only then replaces the whole navigation stack with the login page.
                    if (AldaLinApplicationContext.cts != null)
                    {
                        AldaLinApplicationContext.cts.Cancel();
                    }
                    UserContext.Instance.ClearDataOnLogout();
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "Session Expired.Please re-login to access the application.", "Ok");
                    // Application resources must hold a Color under "DarkBlue"; the indexer throws
                    // for a missing key and the cast fails for any other type.
                    Application.Current.MainPage = new NavigationPage(new LoginView())
                    {
                        BarBackgroundColor = (Color)Application.Current.Resources["DarkBlue"],
                        BarTextColor = Color.White
                    };
                }
                else
                {
                    AldaLinApplicationContext.Instance.serviceAlertPopup = true;
                    // With an inner exception, an alert appears only for the three listed
                    // connection phrases; any other inner message still sets the gate, so later
                    // errors stay silent too.
                    if (ex.InnerException != null)
                    {
                        if (ex.InnerException.Message.Contains("ConnectFailure") || ex.InnerException.Message.Contains("Connection refused")
                            || ex.InnerException.Message.Contains("SecureChannelFailure"))
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "Oops…It seems that the connection to internet is too slow or nonexistent", "Ok");
                        }
                    }
                    else
                    {
                        // No inner exception and no matching code means the connection message is
                        // shown.
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "Oops…It seems that the connection to internet is too slow or nonexistent", "Ok");
                    }
                }
            }
        }

        /// <summary>
        /// Chooses an alert by HTTP status code and always returns default(TResult), so callers see
        /// a failure the same way as an empty result. The alert shows only when the shared gate is
        /// false, and the gate is set before the first await.
        /// </summary>
        private async Task<TResult> HandleFailureResponse<TResult>(
            string serialized, HttpResponseMessage response)
        {
            if (!AldaLinApplicationContext.Instance.serviceAlertPopup)
            {
                AldaLinApplicationContext.Instance.serviceAlertPopup = true;

                if (response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    // The body is read again here and its text chooses between the login message
                    // and the maintenance message.
                    var message = await response.Content.ReadAsStringAsync();
                    if (message.Contains("Could not able to generate a token"))
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "We are unable to log you in at the moment.Try again later", "Ok");
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "The server is temporarily unable to service your request due to maintenance downtime or capacity problem." +
                   "Please try again later", "Ok");
                    }
                }
                else if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // The same logout sequence as the 401 branch in HttpError, triggered by the
                    // status code instead of message text.
                    if (AldaLinApplicationContext.cts != null)
                    {
                        AldaLinApplicationContext.cts.Cancel();
                    }
                    UserContext.Instance.ClearDataOnLogout();
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "Session Expired.Please re-login to access the application.", "Ok");
                    Application.Current.MainPage = new NavigationPage(new LoginView())
                    {
                        BarBackgroundColor = (Color)Application.Current.Resources["DarkBlue"],
                        BarTextColor = Color.White
                    };
                }
                else if (response.StatusCode == HttpStatusCode.ServiceUnavailable ||
                    response.StatusCode == HttpStatusCode.InternalServerError)
                {
                    // A 503 gets the same maintenance text as a 500 whose body does not match the
                    // login phrase.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "The server is temporarily unable to service your request due to maintenance downtime or capacity problem." +
                    "Please try again later", "Ok");
                }
                else
                {
                    // Every other status, such as 404 or 400, and any success code routed here
                    // gets the connection message.
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Warning", "Oops…It seems that the connection to internet is too slow or nonexistent", "Ok");
                }
            }
            return default(TResult);
        }
        #endregion
        #region HttpClient creation

        /// <summary>
        /// Builds a new client and handler for each request and asks for JSON replies. A bearer
        /// token from UserContext is attached when one is stored, unless url contains the login
        /// URL; callers other than PostAsync pass an empty url.
        /// </summary>
        private HttpClient CreateHttpClient(string url = "")
        {
            var token = "";
            HttpClient httpClient = new HttpClient(new HttpClientHandler());

            httpClient.DefaultRequestHeaders.Add("Accept", "application/json");
            // GetToken is called once to test for null and again to read the value, so the header
            // holds whatever the second call returns.
            if (!url.Contains(UriHelper.GetLoginUrl()) && UserContext.Instance.GetToken() != null)
            {
                token = UserContext.Instance.GetToken();
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

            }
            return httpClient;
        }

        #endregion
    }
}
