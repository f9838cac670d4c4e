using RestSharp;
using RestSharp.Authenticators;

namespace BKB.Utility
{
    /// <summary>
    /// 把用户 token 放入 Authorization 头
    /// </summary>
    public class TokenAuthenticator : IAuthenticator
    {
        private readonly string _token;

        public TokenAuthenticator(string token)
        {
            _token = token;
        }

        public void Authenticate(IRestClient client, IRestRequest request)
        {
            // A request sent again keeps one header carrying the newest token.
            request.AddOrUpdateParameter("Authorization", _token, ParameterType.HttpHeader);
        }
    }
}
