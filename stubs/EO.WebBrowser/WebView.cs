// Stand-in for the embedded browser library's view and runtime: loads an http(s) address (following
// redirects and keeping cookies, as a browser does) or a local file (path or file:// address), and keeps
// the page it got. No script runs and nothing is rendered beyond the page's text.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;

namespace EO.WebBrowser
{
    public static class Runtime
    {
        /// <summary>This plain browser has no licensing of its own.</summary>
        public static void AddLicense(string license) { }
    }

    public class WebView
    {
        private readonly CookieContainer cookies = new CookieContainer();

        public bool AllowDropLoad { get; set; }

        /// <summary>The address of the page shown, after redirects.</summary>
        public string Url { get; private set; }

        /// <summary>The page as loaded: the body of the last response, or the file's content.</summary>
        public string Html { get; private set; }

        /// <summary>The HTTP status of the last response (0 for a file).</summary>
        public int StatusCode { get; private set; }

        public string Title
        {
            get
            {
                var m = Regex.Match(Html ?? "", "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value.Trim()) : Url;
            }
        }

        /// <summary>The page's text without its markup, one block per line.</summary>
        public string Text
        {
            get
            {
                var s = Regex.Replace(Html ?? "", "<(script|style|title)[^>]*>.*?</\\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                s = Regex.Replace(s, "<(br|/p|/div|/h\\d|/tr|/li|/table)[^>]*>", "\n", RegexOptions.IgnoreCase);
                s = Regex.Replace(s, "</t[dh]>", " | ", RegexOptions.IgnoreCase);
                s = WebUtility.HtmlDecode(Regex.Replace(s, "<[^>]*>", ""));
                return Regex.Replace(Regex.Replace(s, "[ \\t\\r]+", " "), " ?\\|? ?\\n[ \\n]*", "\n").Trim();
            }
        }

        public event EventHandler IsLoadingChanged;

        internal event EventHandler Loaded;

        public void LoadUrl(string url)
        {
            IsLoadingChanged?.Invoke(this, EventArgs.Empty);
            try
            {
                Uri uri;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                    Fetch(uri);
                else
                {
                    Url = url;
                    StatusCode = 0;
                    var path = uri != null && uri.IsFile ? uri.LocalPath : url;
                    Html = File.Exists(path) ? File.ReadAllText(path) : "<title>Not found</title>" + WebUtility.HtmlEncode(path) + " was not found.";
                }
            }
            catch (WebException e)
            {
                Html = "<title>Cannot reach the page</title>" + WebUtility.HtmlEncode(e.Message);
            }
            IsLoadingChanged?.Invoke(this, EventArgs.Empty);
            Loaded?.Invoke(this, EventArgs.Empty);
        }

        private void Fetch(Uri uri)
        {
            for (int hop = 0; hop < 10; hop++)
            {
                Url = uri.AbsoluteUri;
                var request = (HttpWebRequest)WebRequest.Create(uri);
                request.AllowAutoRedirect = false;
                request.CookieContainer = cookies;
                HttpWebResponse response;
                try { response = (HttpWebResponse)request.GetResponse(); }
                catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
                using (response)
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    StatusCode = (int)response.StatusCode;
                    Html = reader.ReadToEnd();
                    var location = response.Headers[HttpResponseHeader.Location];
                    if (StatusCode < 300 || StatusCode >= 400 || location == null) return;
                    uri = new Uri(uri, location);
                }
            }
        }
    }
}
