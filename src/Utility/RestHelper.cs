/*
 * Sends REST requests to the host in Global.ServerHost and classifies the responses. Each Execute
 * or ExecuteAsync call builds a fresh RestClient, signs it with Global.UserToken when one is set,
 * and applies an optional timeout. After any 200 response that carries an Authorization header,
 * that header's value becomes the new Global.UserToken, so the next call signs with it. The IsXxx
 * helpers then test a response for one status code, and some of them also check specific response
 * headers. The class is reached through its single lazily created Instance.
 */
using BKB.Utility;
using BKB.Utility.Assert;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Deserializers;
using RestSharp.Serializers;
using MELLETRA.Utility;
using System;
using System.Linq;

namespace MELLETRA.Utility
{
    /// <summary>
    /// Rest Helper
    /// 调用格式：
    /// 同步：
    ///  UpdatedResources resources = RestHelper.Instance.Execute<UpdatedResources>(request);
    /// 异步：
    ///  RestHelper.Instance.ExecuteAsync<UpdatedResources>(request, (resources) =>
    ///  {
    ///
    ///  });
    /// </summary>
    class RestHelper
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that; the private constructor
        /// leaves Instance as the only way to get the object.
        /// </summary>
        private static RestHelper _restHelper;
        public static RestHelper Instance
        {
            get
            {
                if (_restHelper == null)
                {
                    _restHelper = new RestHelper();
                }
                return _restHelper;
            }
        }


        private RestHelper()
    {
    }

    public String GetAzurePersonToken()
    {
        RestClient _client = new RestClient(Global.ServerHost);
        _client.Authenticator = new TokenAuthenticator(Global.UserToken);
        return String.Empty;
    }

    public String GetAzureCloudToken()
    {
        return String.Empty;
    }

        /// <summary>
        /// Returns the raw response whatever its status, so callers classify it with the IsXxx
        /// helpers below. The token used to sign is read once, when the client is built, before the
        /// request is sent.
        /// </summary>
        public IRestResponse Execute(IRestRequest request, int timeoutSeconds = 0)
        {
            ArgumentAssert.IsNotNull(request, "request");

            RestClient _client = new RestClient(Global.ServerHost);
            if (!String.IsNullOrEmpty(Global.UserToken))
            {
                _client.Authenticator = new TokenAuthenticator(Global.UserToken);
            }
            // Zero or a negative value keeps RestSharp's default timeout; otherwise seconds become
            // milliseconds, for example 30 becomes 30000.
            if (timeoutSeconds > 0)
            {
                _client.Timeout = timeoutSeconds * 1000;
            }

            IRestResponse _response = _client.Execute(request);
            // HttpStatusCode.OK renders as "OK", so this matches only a 200; a 201 or 206 never
            // replaces the stored token.
            if (_response.StatusCode.ToString().Equals("OK"))
            {
                Parameter parm = _response.Headers.ToList().Find(delegate(Parameter c)
                {
                    return c.Name == "Authorization";
                });
                if (parm!=null&&!String.IsNullOrEmpty(parm.ToString()))
                {
                    // Overwrites the shared token that every later request in the process signs
                    // with.
                    Global.UserToken = parm.Value.ToString();
                }
            }

            return _response;
        }

        /// <summary>
        /// Does the same as the non-generic Execute, but RestSharp also deserializes the body into
        /// T, which is why T needs a parameterless constructor.
        /// </summary>
        public T Execute<T>(IRestRequest request, int timeoutSeconds = 0) where T : new()
        {
            ArgumentAssert.IsNotNull(request, "request");

            RestClient _client = new RestClient(Global.ServerHost);
            if (!String.IsNullOrEmpty(Global.UserToken))
            {
                 _client.Authenticator = new TokenAuthenticator(Global.UserToken);
            }
            if (timeoutSeconds > 0)
            {
                _client.Timeout = timeoutSeconds * 1000;
            }
            IRestResponse<T> _response = _client.Execute<T>(request);
            if (_response.StatusCode.ToString().Equals("OK"))
            {
                Parameter parm = _response.Headers.ToList().Find(delegate(Parameter c)
                {
                    return c.Name == "Authorization";
                });
                if (parm != null && !String.IsNullOrEmpty(parm.ToString()))
                {
                    Global.UserToken = parm.Value.ToString();
                }
            }

            // Data is returned without checking the status, so a caller that needs to tell a
            // failed call from an empty result cannot do it from this return value alone.
            return _response.Data;
            
        }

        /// <summary>
        /// The token update runs inside RestSharp's completion callback and before the caller's
        /// callback. Any request the caller's callback starts therefore already signs with the
        /// refreshed token.
        /// </summary>
        public RestRequestAsyncHandle ExecuteAsync(RestRequest request, Action<IRestResponse> callback, int timeoutSeconds = 0)
        {
            ArgumentAssert.IsNotNull(request, "request");
            ArgumentAssert.IsNotNull(callback, "callback");

            RestClient _client = new RestClient(Global.ServerHost);
            if (!String.IsNullOrEmpty(Global.UserToken))
            {
                _client.Authenticator = new TokenAuthenticator(Global.UserToken);
            }
            if (timeoutSeconds > 0)
            {
                _client.Timeout = timeoutSeconds * 1000;
            }

            // The returned handle lets the caller abort the request while it is still in flight.
            return _client.ExecuteAsync(request, response =>
            {
                if (response.StatusCode.ToString().Equals("OK"))
                {
                    Parameter parm = response.Headers.ToList().Find(delegate(Parameter c)
                    {
                        return c.Name == "Authorization";
                    });
                    if (parm != null && !String.IsNullOrEmpty(parm.ToString()))
                    {
                        Global.UserToken = parm.Value.ToString();
                    }
                }
                callback(response);
            });
        }

        /// <summary>
        /// Only the deserialized Data reaches the callback. Status and headers are used for the
        /// token update and then dropped, so the callback cannot see whether the call failed.
        /// </summary>
        public RestRequestAsyncHandle ExecuteAsync<T>(RestRequest request, Action<T> callback, int timeoutSeconds = 0) where T : new()
        {
            ArgumentAssert.IsNotNull(request, "request");
            ArgumentAssert.IsNotNull(callback, "callback");

            RestClient _client = new RestClient(Global.ServerHost);
            if (!String.IsNullOrEmpty(Global.UserToken))
            {
                _client.Authenticator = new TokenAuthenticator(Global.UserToken);
            }
            if (timeoutSeconds > 0)
            {
                _client.Timeout = timeoutSeconds * 1000;
            }

            return _client.ExecuteAsync<T>(request, response =>
            {
                if (response.StatusCode.ToString().Equals("OK"))
                {
                    Parameter parm = response.Headers.ToList().Find(delegate(Parameter c)
                    {
                        return c.Name == "Authorization";
                    });
                    if (parm != null && !String.IsNullOrEmpty(parm.ToString()))
                    {
                        Global.UserToken = parm.Value.ToString();
                    }
                }
                callback(response.Data);
            });
        }
        /// <summary>
        /// Applies the same token refresh rule to a response obtained some other way. There is no
        /// null check, so a null response throws a NullReferenceException here.
        /// </summary>
        public void updateToken(IRestResponse response)
        {
            if (response.StatusCode.ToString().Equals("OK"))
            {
                Parameter parm = response.Headers.ToList().Find(delegate(Parameter c)
                {
                    return c.Name == "Authorization";
                });
                if (parm != null && !String.IsNullOrEmpty(parm.ToString()))
                {
                    Global.UserToken = parm.Value.ToString();
                }
            }
        }

        /// <summary>
        /// 视频的播放地址；服务器拒绝时返回空串
        /// </summary>
        public string getCxUrl(string mediaID)
        {
            // The media id is placed directly into the path, for example "42" gives
            // api/v1/media/42/url, and the request goes through Execute<T>, so a successful call
            // can also refresh the token.
            IRestRequest request = new RestRequest(string.Format("api/v1/media/{0}/url", mediaID), Method.GET);
            var entity = Execute<MELLETRA.Entity.BaseEntity<string>>(request);
            // Returns the URL only when the wrapper deserialized and reports IsSuccess; a null
            // wrapper or a failure both give "".
            return entity != null && entity.IsSuccess ? entity.Data : "";
        }

        /// <summary>
        /// A transport-level completion alone is not enough; the server must also answer exactly
        /// 200.
        /// </summary>
        public bool IsOK(IRestResponse response)
        {
            ArgumentAssert.IsNotNull(response, "response");
            return response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == System.Net.HttpStatusCode.OK;
        }

        /// <summary>
        /// Same test as the non-generic IsOK, for typed responses.
        /// </summary>
        public bool IsOK<T>(IRestResponse<T> response)
        {
            ArgumentAssert.IsNotNull(response, "response");
            return response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == System.Net.HttpStatusCode.OK;
        }

        /// <summary>
        /// 分部验证是否正确和Content-Length头信息
        /// </summary>
        /// <param name="response"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public bool IsPartialUploadOKBack(IRestResponse response, long length)
        {
            // Fails when the response's Content-Length header does not match the expected chunk
            // size.
            ArgumentAssert.IsNotNull(response, "response");

            // Lowercasing the name makes the header match case-insensitive, and only HTTP header
            // parameters are searched.
            Parameter lengthItem = (from p in response.Headers
                                     where p.Type == ParameterType.HttpHeader
                                     && p.Name.ToLower() == "content-length"
                                    select p).FirstOrDefault();
            // A missing Content-Length header throws instead of returning false, so callers must
            // expect an exception here.
            if (lengthItem == null)
            {
                throw new Exception("丢失了header信息");
            }
            // The comparison is done on strings, so 1024 matches only "1024" exactly; a value with
            // leading zeros or spaces does not match.
            if (Convert.ToString(lengthItem.Value) != length.ToString())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 分部验证是否正确和range头信息
        /// </summary>
        /// <param name="response"></param>
        /// <param name="startLocation"></param>
        /// <param name="endLocation"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public bool IsPartialUploadBack(IRestResponse response, long startLocation, long endLocation, long total)
        {
            // The expected length is inclusive of both ends: start 0 and end 1023 give 1024 bytes.
            // The size check runs first, and only then is the Range header read.
            ArgumentAssert.IsNotNull(response, "response");


            //bytes StartPosition - EndPosition / TotalSizeStored
            if (IsPartialUploadOKBack(response, endLocation - startLocation + 1) == false)
            {
                return false;
            }

            Parameter rangeItem = (from p in response.Headers
                                   where p.Type == ParameterType.HttpHeader
                                   && p.Name.ToLower() == "range"
                                   select p).FirstOrDefault();
            // As with Content-Length, a missing Range header throws rather than returning false.
            if (rangeItem == null)
            {
                throw new Exception("丢失了header信息");
            }
            // Splitting on '-' and '/' turns "0-1023/5000" into ["0", "1023", "5000"], which are
            // then compared with start, end and total in that order.
            string[] rangeParts = Convert.ToString(rangeItem.Value).Split(new char[] { '-', '/' });
            if (rangeParts[0] == startLocation.ToString() && rangeParts[1] == endLocation.ToString() && rangeParts[2] == total.ToString())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Treats a 201 Created response as an accepted partial upload.
        /// </summary>
        public bool IsPartialUpload(IRestResponse response)
        {
            ArgumentAssert.IsNotNull(response, "response");
            return response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == System.Net.HttpStatusCode.Created;
        }

        /// <summary>
        /// Treats a 206 Partial Content response as a successful partial download.
        /// </summary>
        public bool IsPartialDownload(IRestResponse response)
        {
            ArgumentAssert.IsNotNull(response, "response");
            return response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == System.Net.HttpStatusCode.PartialContent;
        }

        public bool IsBadRequest(IRestResponse response)
        {
            ArgumentAssert.IsNotNull(response, "response");
            // Unlike the other checks, this does not require Completed: a transport error counts
            // on its own, as do 400, 401 and 500 responses.
            return response.ResponseStatus == ResponseStatus.Error || response.StatusCode == System.Net.HttpStatusCode.BadRequest || response.StatusCode == System.Net.HttpStatusCode.Unauthorized || response.StatusCode == System.Net.HttpStatusCode.InternalServerError;
        }

        /// <summary>
        /// 沒有送憑證Token過來
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public bool IsUnauthorized(IRestResponse response)
        {
            // Any status other than 401 returns false without reading headers. A 401 must also
            // carry a "state" header that parses as an int, or this method throws.
            ArgumentAssert.IsNotNull(response, "response");
            if (response.StatusCode != System.Net.HttpStatusCode.Unauthorized)
            {
                return false;
            }

            Parameter stateItem = (from p in response.Headers
                                     where p.Type == ParameterType.HttpHeader
                                     && p.Name.ToLower() == "state"
                                select p).FirstOrDefault();
            if (stateItem == null)
            {
                throw new Exception("丢失了header信息");
            }
            // int.Parse throws a FormatException when the header value is not an integer, so a 401
            // reaches "return true" only with a numeric state.
            int _State = int.Parse(Convert.ToString(stateItem.Value));
            return true;
        }

        /// <summary>
        /// 沒有送憑證Token過來
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public bool IsUnauthorized<T>(IRestResponse<T> response)
        {
            // Generic twin of IsUnauthorized, with the same 401 and "state" header rules.
            ArgumentAssert.IsNotNull(response, "response");
            if (response.StatusCode != System.Net.HttpStatusCode.Unauthorized)
            {
                return false;
            }

            Parameter stateItem = (from p in response.Headers
                                where p.Type == ParameterType.HttpHeader
                                && p.Name.ToLower() == "state"
                                select p).FirstOrDefault();
            if (stateItem == null)
            {
                throw new Exception("丢失了header信息");
            }
            int _State = int.Parse(Convert.ToString(stateItem.Value));
            return true;
        }

        public bool IsNotUsedResource(IRestResponse response)
        {
            ArgumentAssert.IsNotNull(response, "response");
            // Maps 410 Gone on a completed request to "resource no longer used".
            return response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == System.Net.HttpStatusCode.Gone;
        }

        public bool IsNotChanged(IRestResponse response)
        {
            ArgumentAssert.IsNotNull(response, "response");
            // Maps 304 Not Modified on a completed request to "unchanged".
            return response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == System.Net.HttpStatusCode.NotModified;
        }

        public bool IsNotFound(IRestResponse response)
        {
            ArgumentAssert.IsNotNull(response, "response");
            // Maps 404 Not Found on a completed request.
            return response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == System.Net.HttpStatusCode.NotFound;
        }

        public bool IsNotAcceptable(IRestResponse response)
        {
            ArgumentAssert.IsNotNull(response, "response");
            // Maps 406 Not Acceptable on a completed request.
            return response.ResponseStatus == ResponseStatus.Completed && response.StatusCode == System.Net.HttpStatusCode.NotAcceptable;
        }
    }
}
