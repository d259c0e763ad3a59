// Stand-in for the energy-analysis web service and its sign-in site: an HttpListener on this machine.
// REST (every call must carry a valid OAuth header signed by the sign-in stand-in, stubs/Autodesk/SignIn.cs;
// the session's secret is looked up in the sign-in folder by its token):
//   POST {open}/v1/project/create/xml        DataContract XML NewProjectItem  -> <int> project id
//   POST {dash}/v1/simulation/create         JSON NewRunItem (zipped gbXML)   -> bare run id
//   GET  {dash}/v1/simulation/status/{id}/0  -> run status JSON
//   GET  {dash}/v1/simulation/{token}        -> latest run of a dashboard token (runId 0 when none)
//   GET  {open}/v1/run/file/GetSimulationRunFile/{id}/0/eploads -> the loads zip as {FileName, FileStream}
// Web: GET /oneenergy (connectivity probe); GET /sso/oAuth/OAuthRedirect (checks the signed address, opens
// a session cookie, redirects to oauth_redirect_url); GET /ecr/Insight and /ecr/ecr?dashboardToken&runId
// (the dashboard pages; they need a session). A run goes Queued, Running step by step, Finished, one step
// per StepTime. The simulation is not rebuilt: the loads file holds design loads worked out from the
// uploaded gbXML's surfaces and volumes (see Loads.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace EnergyService
{
    public class Project
    {
        public int Id;
        public string Title, Owner;
        public double Latitude, Longitude;
        public int WeatherId;
    }

    public class Run
    {
        public int Id;
        public Project Project;
        public string Title, Owner;
        public Guid DashboardToken;
        public XDocument Gbxml;
        public Loads Loads;
        public DateTime Created;
    }

    [DataContract(Name = "NewProjectItem", Namespace = "http://gbs.autodesk.com/gbs/api/DataContract/")]
    public class NewProjectItem
    {
        [DataMember] public string Title;
        [DataMember] public double Latitude;
        [DataMember] public double Longitude;
        [DataMember] public int WeatherId;
    }

    [DataContract]
    public class NewRunItem
    {
        [DataMember] public int ProjectId;
        [DataMember] public string RunTitle;
        [DataMember] public Guid? DashboardToken;
        [DataMember] public string Base64EncodedGbxml;
    }

    public class Service : IDisposable
    {
        public const string DefaultPrefix = "http://127.0.0.1:8642/";
        public const int TotalSteps = 3;

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        public readonly List<Project> Projects = new List<Project>();
        public readonly List<Run> Runs = new List<Run>();

        public Service(string prefix, TimeSpan stepTime)
        {
            StepTime = stepTime;
            listener.Prefixes.Add(prefix);
        }

        public TimeSpan StepTime { get; set; }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
            }) { IsBackground = true, Name = "EnergyService" }.Start();
        }

        public void Dispose() => listener.Close();

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var path = request.Url.AbsolutePath.TrimEnd('/');
                var parts = path.Split('/');
                if (path == "/oneenergy") Reply(response, 200, "text/plain", "ok");
                else if (path == "/sso/oAuth/OAuthRedirect") Redirect(request, response);
                else if (path.StartsWith("/ecr/")) Page(request, response, path);
                else if (path.StartsWith("/gbs/api/") || path.StartsWith("/dashboard/api/"))
                {
                    var user = Verify(request, HeaderPairs(request.Headers["Authorization"]));
                    if (user == null) Reply(response, 401, "text/plain", "The request is not signed by a signed-in user.");
                    else Api(request, response, path, parts, user);
                }
                else Reply(response, 404, "text/plain", "Not found.");
            }
            catch (Exception e)
            {
                try { Reply(response, 400, "text/plain", e.Message); } catch (Exception) { }
            }
        }

        private void Api(HttpListenerRequest request, HttpListenerResponse response, string path, string[] parts, string user)
        {
            if (request.HttpMethod == "POST" && path == "/gbs/api/v1/project/create/xml")
            {
                var item = (NewProjectItem)new DataContractSerializer(typeof(NewProjectItem)).ReadObject(request.InputStream);
                Project project;
                lock (this)
                {
                    project = new Project { Id = Projects.Count + 1, Title = item.Title, Latitude = item.Latitude, Longitude = item.Longitude, WeatherId = item.WeatherId, Owner = user };
                    Projects.Add(project);
                }
                var body = new MemoryStream();
                new DataContractSerializer(typeof(int)).WriteObject(body, project.Id);
                Reply(response, 200, "application/xml", Encoding.UTF8.GetString(body.ToArray()));
            }
            else if (request.HttpMethod == "POST" && path == "/dashboard/api/v1/simulation/create")
            {
                var item = (NewRunItem)new DataContractJsonSerializer(typeof(NewRunItem)).ReadObject(request.InputStream);
                var project = Projects.FirstOrDefault(p => p.Id == item.ProjectId && p.Owner == user);
                if (project == null) { Reply(response, 404, "text/plain", "No such project."); return; }
                XDocument gbxml;
                using (var zip = new ZipArchive(new MemoryStream(Convert.FromBase64String(item.Base64EncodedGbxml))))
                using (var entry = zip.Entries.First(e => e.FullName.EndsWith(".xml")).Open())
                    gbxml = XDocument.Load(entry);
                var loads = Loads.Of(gbxml);
                Run run;
                lock (this)
                {
                    run = new Run
                    {
                        Id = Runs.Count + 1, Project = project, Title = item.RunTitle, Owner = user,
                        DashboardToken = item.DashboardToken ?? Guid.Empty, Gbxml = gbxml, Loads = loads, Created = DateTime.UtcNow,
                    };
                    Runs.Add(run);
                }
                Reply(response, 200, "application/json", run.Id.ToString());
            }
            else if (parts.Length == 8 && path.StartsWith("/dashboard/api/v1/simulation/status/"))
            {
                var run = Find(parts[6]);
                if (run == null) Reply(response, 404, "text/plain", "No such run.");
                else Reply(response, 200, "application/json", StatusJson(run));
            }
            else if (parts.Length == 6 && path.StartsWith("/dashboard/api/v1/simulation/"))
            {
                var token = Guid.Parse(parts[5]);
                Run run;
                lock (this) run = Runs.LastOrDefault(r => r.DashboardToken == token);
                Reply(response, 200, "application/json", run == null ? "{\"runId\":0,\"altRunId\":0}" :
                    "{\"runId\":" + run.Id + ",\"altRunId\":0,\"runStatus\":" + StatusJson(run) + "}");
            }
            else if (parts.Length == 10 && path.StartsWith("/gbs/api/v1/run/file/GetSimulationRunFile/") && parts[9] == "eploads")
            {
                var run = Find(parts[7]);
                if (run == null || Status(run) != "Finished") { Reply(response, 404, "text/plain", "No loads file for this run."); return; }
                var bytes = LoadsZip(run);
                Reply(response, 200, "application/json", "{\"FileName\":\"eploads.zip\",\"FileStream\":[" + string.Join(",", bytes) + "]}");
            }
            else Reply(response, 404, "text/plain", "Not found.");
        }

        private Run Find(string id)
        {
            int n;
            lock (this) return int.TryParse(id, out n) ? Runs.FirstOrDefault(r => r.Id == n) : null;
        }

        /// <summary>
        /// Progress comes only from the time since the run was created; no work stands behind it.
        /// With StepTime at 2 s, a run 5 s old has 50,000,000 / 20,000,000 ticks, which gives step
        /// 2 of 3 and Running. A StepTime of zero or less makes a run Finished at once, and a run
        /// whose gbXML gave no spaces stays at step 0.
        /// </summary>
        private int Step(Run run) => run.Loads == null ? 0 :
            StepTime <= TimeSpan.Zero ? TotalSteps : (int)Math.Min(TotalSteps, (DateTime.UtcNow - run.Created).Ticks / StepTime.Ticks);

        public string Status(Run run)
        {
            if (run.Loads == null) return "Failed";
            var step = Step(run);
            return step >= TotalSteps ? "Finished" : step == 0 ? "Queued" : "Running";
        }

        private string StatusJson(Run run) =>
            "{\"status\":\"" + Status(run) + "\",\"currentStep\":" + Step(run) + ",\"totalSteps\":" + TotalSteps +
            ",\"altRuns\":{\"total\":0,\"failed\":0,\"completed\":0}}";

        private static byte[] LoadsZip(Run run)
        {
            var body = new MemoryStream();
            using (var zip = new ZipArchive(body, ZipArchiveMode.Create, true))
            {
                using (var w = new StreamWriter(zip.CreateEntry("loadsreport.html").Open())) w.Write(run.Loads.Html(run.Title));
                using (var s = zip.CreateEntry("loadsreport.xml").Open()) run.Loads.Gbxml(run.Gbxml).Save(s);
            }
            return body.ToArray();
        }

        /// <summary>Opens a session for a correctly signed address and sends the browser on to where it leads.</summary>
        private void Redirect(HttpListenerRequest request, HttpListenerResponse response)
        {
            var user = Verify(request, new string[0]);
            var target = request.QueryString["oauth_redirect_url"];
            if (user == null || target == null) { Reply(response, 401, "text/html", Html("Sign-in required", "<p>The sign-in address is not signed by a signed-in user.</p>")); return; }
            var cookie = Guid.NewGuid().ToString("N");
            lock (sessions) sessions[cookie] = user;
            response.Headers.Add("Set-Cookie", "session=" + cookie + "; Path=/");
            response.Redirect(HttpUtility.UrlDecode(target));
            response.Close();
        }

        private void Page(HttpListenerRequest request, HttpListenerResponse response, string path)
        {
            string user = null;
            var cookie = request.Cookies["session"];
            if (cookie != null) lock (sessions) sessions.TryGetValue(cookie.Value, out user);
            if (user == null) { Reply(response, 401, "text/html", Html("Sign-in required", "<p>Sign in to see the dashboard.</p>")); return; }
            if (path == "/ecr/Insight")
            {
                Reply(response, 200, "text/html", Html("Insight", "<p>Signed in as " + HttpUtility.HtmlEncode(user) +
                    ".</p><p>This model has no finished analysis run. Generate Insight to start one.</p>"));
                return;
            }
            var run = Find(request.QueryString["runId"]);
            if (path != "/ecr/ecr" || run == null || run.DashboardToken.ToString() != request.QueryString["dashboardToken"])
            {
                Reply(response, 404, "text/html", Html("Not found", "<p>No such run for this dashboard.</p>"));
                return;
            }
            var p = run.Project;
            Reply(response, 200, "text/html", Html("Dashboard: " + run.Title,
                "<table>" + Row("Run", run.Id + " " + run.Title) + Row("Status", Status(run)) + Row("Project", p.Title) +
                Row("Location", string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.####}, {1:0.####} (weather station {2})", p.Latitude, p.Longitude, p.WeatherId)) +
                Row("Spaces", run.Loads.Spaces.Count.ToString()) +
                Row("Floor area", run.Loads.Spaces.Sum(s => s.FloorArea).ToString("0.0") + " m²") +
                Row("Design heating load", (run.Loads.Spaces.Sum(s => s.Heating) / 1000).ToString("0.0") + " kW") +
                Row("Design cooling load", (run.Loads.Spaces.Sum(s => s.Cooling) / 1000).ToString("0.0") + " kW") + "</table>"));
        }

        private static string Row(string name, string value) => "<tr><th>" + name + "</th><td>" + HttpUtility.HtmlEncode(value) + "</td></tr>";

        internal static string Html(string title, string body) =>
            "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + HttpUtility.HtmlEncode(title) + "</title></head><body><h1>" +
            HttpUtility.HtmlEncode(title) + "</h1>" + body + "</body></html>";

        /// <summary>The OAuth pairs "name=value" (values percent-encoded) of an Authorization header.</summary>
        private static IEnumerable<string> HeaderPairs(string header)
        {
            if (header == null || !header.StartsWith("OAuth ")) return new string[0];
            return header.Substring(6).Split(',').Select(p => p.Trim().Replace("\"", "")).Where(p => p.Contains("="));
        }

        /// <summary>
        /// The user whose session signed the request, or null. The signed text is METHOD&amp;address&amp;the
        /// sorted pairs of the query and the header (all but the signature), keyed with the session's secret.
        /// </summary>
        private static string Verify(HttpListenerRequest request, IEnumerable<string> headerPairs)
        {
            var raw = request.RawUrl.Split(new[] { '?' }, 2);
            var pairs = headerPairs.Concat(raw.Length > 1 ? raw[1].Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries) : new string[0]).ToList();
            var value = new Func<string, string>(name => pairs.Where(p => p.StartsWith(name + "=")).Select(p => Uri.UnescapeDataString(p.Substring(name.Length + 1))).FirstOrDefault());
            var token = value("oauth_token");
            var signature = value("oauth_signature");
            if (token == null || signature == null || token.Any(c => !char.IsLetterOrDigit(c))) return null;
            var file = Path.Combine(SignInSession.Folder, token);
            if (!File.Exists(file)) return null;
            var session = File.ReadAllText(file).Split('\n');
            var signed = SignInSession.Signature(request.HttpMethod, "http://" + request.UserHostName + raw[0], pairs.Where(p => !p.StartsWith("oauth_signature=")), session[1]);
            return signed == signature ? session[0] : null;
        }

        private static void Reply(HttpListenerResponse response, int status, string type, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = status;
            response.ContentType = type + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
