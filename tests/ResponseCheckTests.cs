/*
 * Checks RestHelper's predicates on hand-built RestSharp responses, with no network involved.
 * Response sets the status code and the transport status and adds headers from name/value pairs.
 * Most checks need both a Completed transport status and their own status code; the upload checks
 * also read the Content-Length and Range headers.
 */
using System;
using System.Net;
using MELLETRA.Utility;
using RestSharp;
using Xunit;

namespace MELLETRA.Tests
{
    public class ResponseCheckTests
    {
        private static RestResponse Response(HttpStatusCode code, ResponseStatus status = ResponseStatus.Completed, params string[] headers)
        {
            var response = new RestResponse { StatusCode = code, ResponseStatus = status };
            // Headers come in pairs, so ("state", "1") adds one header named state with the value
            // 1.
            for (int i = 0; i < headers.Length; i += 2)
            {
                response.Headers.Add(new Parameter(headers[i], headers[i + 1], ParameterType.HttpHeader));
            }
            return response;
        }

        [Fact]
        public void StatusChecksNeedACompletedCallWithTheirCode()
        {
            RestHelper rest = RestHelper.Instance;

            Assert.True(rest.IsOK(Response(HttpStatusCode.OK)));
            // A 200 with a transport error does not count as OK.
            Assert.False(rest.IsOK(Response(HttpStatusCode.OK, ResponseStatus.Error)));
            Assert.True(rest.IsPartialUpload(Response(HttpStatusCode.Created)));
            Assert.True(rest.IsPartialDownload(Response(HttpStatusCode.PartialContent)));
            Assert.True(rest.IsNotUsedResource(Response(HttpStatusCode.Gone)));
            Assert.True(rest.IsNotChanged(Response(HttpStatusCode.NotModified)));
            Assert.True(rest.IsNotFound(Response(HttpStatusCode.NotFound)));
            // The same rule holds for 404: a timed-out call is not NotFound.
            Assert.False(rest.IsNotFound(Response(HttpStatusCode.NotFound, ResponseStatus.TimedOut)));
            Assert.True(rest.IsNotAcceptable(Response(HttpStatusCode.NotAcceptable)));
            // A null response throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => rest.IsOK(null));
        }

        [Theory]
        [InlineData(HttpStatusCode.BadRequest, ResponseStatus.Completed, true)]
        [InlineData(HttpStatusCode.Unauthorized, ResponseStatus.Completed, true)]
        [InlineData(HttpStatusCode.InternalServerError, ResponseStatus.Completed, true)]
        [InlineData((HttpStatusCode)0, ResponseStatus.Error, true)]
        [InlineData(HttpStatusCode.NotFound, ResponseStatus.Completed, false)]
        public void BadRequestFoldsClientServerAndTransportErrors(HttpStatusCode code, ResponseStatus status, bool bad)
        {
            // BadRequest is true for 400, 401 and 500 and for a transport error with no status
            // code; a 404 does not count.
            Assert.Equal(bad, RestHelper.Instance.IsBadRequest(Response(code, status)));
        }

        [Fact]
        public void UnauthorizedNeedsA401WithItsStateHeader()
        {
            RestHelper rest = RestHelper.Instance;

            Assert.True(rest.IsUnauthorized(Response(HttpStatusCode.Unauthorized, ResponseStatus.Completed, "state", "1")));
            Assert.False(rest.IsUnauthorized(Response(HttpStatusCode.Forbidden, ResponseStatus.Completed, "state", "1")));
            // With no state header, a 401 throws; Assert.Throws requires exactly Exception, not a
            // subclass.
            Assert.Throws<Exception>(() => rest.IsUnauthorized(Response(HttpStatusCode.Unauthorized)));
            // The lookup ignores case, since "State" is found, and the header's value must parse;
            // "x" gives FormatException.
            Assert.Throws<FormatException>(() => rest.IsUnauthorized(Response(HttpStatusCode.Unauthorized, ResponseStatus.Completed, "State", "x")));
        }

        [Fact]
        public void PartialUploadChecksCompareLengthAndRange()
        {
            RestHelper rest = RestHelper.Instance;
            // Content-Length 1024 and Range 0-1023/4096 mean start 0, end 1023 and total 4096.
            RestResponse reply = Response(HttpStatusCode.Created, ResponseStatus.Completed, "Content-Length", "1024", "Range", "0-1023/4096");

            // Compares Content-Length with the expected length.
            Assert.True(rest.IsPartialUploadOKBack(reply, 1024));
            Assert.False(rest.IsPartialUploadOKBack(reply, 1023));
            // Compares start, end and total from Range; a different total fails.
            Assert.True(rest.IsPartialUploadBack(reply, 0, 1023, 4096));
            Assert.False(rest.IsPartialUploadBack(reply, 0, 1023, 8192));
            // Missing headers throw rather than return false.
            Assert.Throws<Exception>(() => rest.IsPartialUploadOKBack(Response(HttpStatusCode.Created), 1));
            Assert.Throws<Exception>(() => rest.IsPartialUploadBack(Response(HttpStatusCode.Created, ResponseStatus.Completed, "content-length", "11"), 0, 10, 20));
        }
    }
}
