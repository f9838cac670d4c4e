/*
 * Sends two logging GETs through RestHelper, one for scans and one for OCR, and reports whether
 * the server answered with success.
 */
using BKB.Utility;
using RestSharp;
namespace MELLETRA.Utility
{
    public class SysLogHelper
    {
        public static bool UpdateScanLog()
        {
            // The final path segment is fixed in both requests.
            IRestRequest request = new RestRequest("api/v1/syslog/scanlog/4", Method.GET);
           
            var res = RestHelper.Instance.Execute<MELLETRA.Entity.BaseEntity<string>>(request);
            return res.IsSuccess;
        }

        public static bool UpdateOcrLog()
        {
            IRestRequest request = new RestRequest("api/v1/syslog/ocrlog/4", Method.GET);
            var res = RestHelper.Instance.Execute<MELLETRA.Entity.BaseEntity<string>>(request);
            return res.IsSuccess;
        }
    }
}
