/*
 * Builds a link to the SSO server's OAuth redirect endpoint and passes it with the destination URL
 * to AccessAuthority.SignInlineGet, which may rewrite it.
 */
namespace EnergyCostRange.Helpers
{
    public static class AuthorizeUrl
    {
        public static string Get(string destinationUrl, string ssoUrl)
        {
            string url;
            using (AccessAuthority aa = new AccessAuthority())
            {
                url = string.Format("{0}/oAuth/OAuthRedirect", ssoUrl);

                AccessAuthority.RequestParams rp = new AccessAuthority.RequestParams();
                rp.oauth_redirect_url = System.Web.HttpUtility.UrlEncode(System.Web.HttpUtility.UrlEncode(destinationUrl));

                // When signing returns false, the caller gets the plain destination URL instead of
                // the SSO link.
                if (!aa.SignInlineGet(ref url, rp))
                {
                    url = destinationUrl;
                }
            }

            return url;
        }
    }
}
