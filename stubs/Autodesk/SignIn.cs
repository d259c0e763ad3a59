// Stand-in for the host's sign-in service: the managed members of AdWebServicesBase that add-ins call,
// the sign-in UI (AdWebServicesBaseUI) and the access authority that signs browser addresses.
// Signing in is local: the user names a local account, the session gets a new token and secret, and the
// session is written to the sign-in folder ($HOST_SIGNIN_DIR, or "host-signin" in the temp folder), where
// the local energy service (stubs/EnergyService) looks tokens up to check signatures. Requests are signed
// OAuth-1 style (HMAC-SHA1). No account is entitled to the energy service: the entitlement check refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Autodesk.Revit
{
    public partial class AdWebServicesBase
    {
        private static readonly AdWebServicesBase instance = new AdWebServicesBase();
        private string userId, token, secret;

        public static AdWebServicesBase GetInstance() => instance;

        public bool IsLoggedIn() { lock (this) return token != null; }

        /// <summary>The production server only.</summary>
        public bool IsUsingStagingServer() => false;

        /// <summary>No account is entitled here: the answer is Online, which means no access.</summary>
        public ServiceEntitlement GetServiceEntitlement(string serviceId) => ServiceEntitlement.Online;

        /// <summary>The signed-in user's id, or null when nobody is signed in.</summary>
        public string GetUserId() { lock (this) return userId; }

        /// <summary>
        /// Signs a request for the address and method: returns the OAuth parameters as
        /// "name=value&amp;…" with percent-encoded values, or "" when nobody is signed in. The add-in
        /// passes no request parameters, the default parsing mode and an empty consumer pair; they add nothing.
        /// </summary>
        public string SignRequest(string uri, List<RequestParam> requestParams, HttpMethod method, ParsingMode mode, string consumerKey, string consumerSecret)
        {
            var pairs = Sign(method.ToString().ToUpperInvariant(), uri, new string[0]);
            return pairs == null ? "" : string.Join("&", pairs);
        }

        /// <summary>Ends the session (its token is no longer accepted by the services).</summary>
        public void Logout()
        {
            lock (this)
            {
                if (token != null) File.Delete(Path.Combine(SignInSession.Folder, token));
                userId = token = secret = null;
            }
        }

        internal void SignIn(string user)
        {
            Logout();
            lock (this)
            {
                var bytes = new byte[24];
                using (var random = RandomNumberGenerator.Create()) random.GetBytes(bytes);
                Directory.CreateDirectory(SignInSession.Folder);
                var newToken = Guid.NewGuid().ToString("N");
                secret = Convert.ToBase64String(bytes);
                File.WriteAllText(Path.Combine(SignInSession.Folder, newToken), user + "\n" + secret);
                userId = user;
                token = newToken;
            }
        }

        /// <summary>
        /// The OAuth pairs (values percent-encoded) that sign method and address, the address's own query
        /// pairs and the extra pairs as they stand; null when nobody is signed in. The signature is an
        /// HMAC-SHA1, keyed with the session's secret, of METHOD&amp;address&amp;sorted pairs.
        /// </summary>
        internal List<string> Sign(string method, string url, IEnumerable<string> extra)
        {
            string tokenNow, secretNow;
            lock (this) { tokenNow = token; secretNow = secret; }
            if (tokenNow == null) return null;
            var parts = url.Split(new[] { '?' }, 2);
            var pairs = new List<string>(extra)
            {
                "oauth_consumer_key=host",
                "oauth_nonce=" + Guid.NewGuid().ToString("N"),
                "oauth_signature_method=HMAC-SHA1",
                "oauth_timestamp=" + (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds,
                "oauth_token=" + tokenNow,
                "oauth_version=1.0",
            };
            var query = parts.Length > 1 ? parts[1].Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            pairs.Add("oauth_signature=" + Uri.EscapeDataString(SignInSession.Signature(method, parts[0], pairs.Concat(query).ToList(), secretNow)));
            return pairs;
        }
    }

    /// <summary>The sign-in dialog over AdWebServicesBase's session.</summary>
    public class AdWebServicesBaseUI
    {
        private static readonly AdWebServicesBaseUI instance = new AdWebServicesBaseUI();

        /// <summary>When set (by a test), answers the sign-in dialog: the user to sign in, or null for Cancel.</summary>
        public static Func<string> LoginAnswer;

        public static AdWebServicesBaseUI GetInstance() => instance;

        public bool IsLoggedIn() => AdWebServicesBase.GetInstance().IsLoggedIn();

        /// <summary>Asks for the local user to sign in; Cancel leaves the user signed out.</summary>
        public bool Login()
        {
            if (IsLoggedIn()) return true;
            var user = LoginAnswer != null ? LoginAnswer() : Ask();
            if (!string.IsNullOrWhiteSpace(user)) AdWebServicesBase.GetInstance().SignIn(user.Trim());
            return IsLoggedIn();
        }

        private static string Ask()
        {
            using (var form = new Form { Text = "Sign In", Width = 320, Height = 150, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen, MaximizeBox = false, MinimizeBox = false })
            {
                var name = new TextBox { Text = Environment.UserName, Left = 100, Top = 15, Width = 190, Name = "user" };
                var ok = new Button { Text = "Sign In", Left = 130, Top = 60, DialogResult = DialogResult.OK, Name = "signIn" };
                var cancel = new Button { Text = "Cancel", Left = 215, Top = 60, DialogResult = DialogResult.Cancel };
                form.Controls.AddRange(new Control[] { new Label { Text = "User name", Left = 10, Top = 18, Width = 85 }, name, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? name.Text : null;
            }
        }
    }
}

/// <summary>Signs a browser address for the signed-in user, so a sign-in redirect can open a session.</summary>
public class AccessAuthority : IDisposable
{
    public class RequestParams
    {
        /// <summary>Where the redirect leads, already encoded by the caller; it is signed and sent as it stands.</summary>
        public string oauth_redirect_url { get; set; }
    }

    /// <summary>Appends the request's parameters and the OAuth ones to url; false (url unchanged) when nobody is signed in.</summary>
    public bool SignInlineGet(ref string url, RequestParams requestParams)
    {
        var extra = requestParams.oauth_redirect_url == null ? new string[0] : new[] { "oauth_redirect_url=" + requestParams.oauth_redirect_url };
        var pairs = Autodesk.Revit.AdWebServicesBase.GetInstance().Sign("GET", url, extra);
        if (pairs == null) return false;
        url += (url.Contains("?") ? "&" : "?") + string.Join("&", pairs);
        return true;
    }

    public void Dispose() { }
}
