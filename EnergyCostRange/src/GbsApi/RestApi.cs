/*
 * Wraps the simulation service's REST endpoints inside a Revit session: it creates projects and
 * runs, polls run status, looks up and links runs by token, and downloads result files. Building a
 * RestApi loads the base URIs from a config file and sets the logger, both held in static fields,
 * so the static methods rely on an instance having been built first. Each request goes through
 * CallGetApi, CallPostApi or an HttpClient with an OAuth Authorization header from SignUrlRequest,
 * and response bodies become data-contract types through the Deserialize helpers.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.Serialization;
using System.Text;
using System.IO;
using System.Net;
using System.Web;
using Autodesk.Revit;
using EnergyCostRange.GbsApi.DataContracts;
using EnergyCostRange.Helpers;
using System.Xml;
using System.Net.Http;

using HttpMethod = Autodesk.Revit.HttpMethod;

namespace EnergyCostRange.GbsApi {
    public class RestApi {
        static RestApi() { }
        /// <summary>
        /// Assigns static state, so a second instance built with another config path replaces the
        /// URIs and logger for every caller, static methods included; if loading fails,
        /// LoadConfiguration swallows the error.
        /// </summary>
        public RestApi(string configFilePath, Autodesk.Revit.UI.UIApplication uiapp) {
            _log = new LogCommentToJournal(uiapp);
            LoadConfiguration(configFilePath);
        }


        #region "Open REST API Wrappers"        
        /// <summary>
        /// Returns the new project's id parsed from the XML reply, or 0 if any step throws, so
        /// callers must treat 0 as failure.
        /// </summary>
        public int CreateProject(string title, double latitude, double longitude, int stationId) {
            var result = 0;

            try {
                // Demo mode, building type, schedule, culture and zero energy costs are fixed
                // here; only title, location and weather station come from the caller.
                var newProject = new NewProjectItem {
                    Title = title,
                    Demo = true,
                    BuildingTypeId = 19,
                    CultureInfo = "en-US",
                    ElecCost = 0,
                    FuelCost = 0,
                    Latitude = latitude,
                    Longitude = longitude,
                    WeatherId = stationId,
                    ScheduleId = 1
                };

                var requestUri = OpenApiUri + GbsOpenApiCreateProjectUri;
                // The {0} in the template selects the format, giving "/v1/project/create/xml" on
                // the Open API base, which matches the XML body posted and the XML parse of the
                // reply.
                requestUri = string.Format(requestUri, "xml");
                _log.LogInfo("*GBSAPI* CreateProject Request URI: " + requestUri);
                result = DeserializeHttpWebResponse((HttpWebResponse)CallPostApi(requestUri, typeof(NewProjectItem), newProject, "application/xml"));
                return result;
            }
            catch (Exception ex) {
                return result;
            }
        }


        /// <summary>
        /// Create a new simluation run for given project.
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="runTitle"></param>
        /// <param name="clientToken"></param>
        /// <param name="dashboardToken"></param>
        /// <param name="gbxml"></param>
        /// <param name="zipPath"></param>
        /// <param name="gbxmlFileName"></param>
        /// <returns></returns>
        public static int CreateBaseRunDashboardOpenApi(int projectId, string runTitle, Guid clientToken, Guid dashboardToken, XmlDocument gbxml, string zipPath, string gbxmlFileName) {
            // Static, so it uses the static URIs and logger and needs a constructed RestApi
            // beforehand; any exception, including a non-numeric reply, leaves the result at 0.
            var result = 0;

            try {
                NewRunItem nr = new NewRunItem {
                    ProjectId = projectId,
                    RunTitle = runTitle,
                    ClientToken = clientToken,
                    DashboardToken = dashboardToken,
                    NotifyByEmail = true
                };

                using (MemoryStream ms = new MemoryStream()) {
                    gbxml.Save(ms);
                    // Rewinds after Save so ZipUtil reads the XML from its start rather than from
                    // the end of what was just written.
                    ms.Position = 0;

                    ZipUtil.ZipFile(ms, zipPath, gbxmlFileName + ".xml", gbxmlFileName + ".zip");
                }

                // Reads back the archive named gbxmlFileName plus ".zip" under zipPath, the same
                // name handed to ZipUtil above, so the two must stay in step.
                var encodedGbxml = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(zipPath, gbxmlFileName + ".zip")));

                nr.Base64EncodedGbxml = encodedGbxml;

                var requestUri = DashboardApiUri + DashboardApiSimulationCreateRun;
                requestUri = string.Format(requestUri, "json");
                _log.LogInfo("*GBSAPI* CreateDashboardRun Request URI: " + requestUri);
                HttpWebResponse webResponse = (HttpWebResponse)CallPostApi(requestUri, typeof(NewRunItem), nr, "application/json");
                string jsonValue = null;

                using (Stream responseStream = webResponse.GetResponseStream())
                    if (responseStream != null)
                        using (StreamReader reader = new StreamReader(responseStream))
                            jsonValue = reader.ReadToEnd();

                // Convert.ToInt32 returns 0 for a null string, which happens when there is no
                // response stream; a body "1234" becomes 1234, and non-numeric text throws and is
                // caught below.
                result = System.Convert.ToInt32(jsonValue);

                return result;

            } catch (Exception ex) {
                return result;
            }
        }


        /// <summary>
        /// Create a new simluation run for given project.
        /// </summary>
        /// <param name="projectId"></param>
        /// <param name="runTitle"></param>
        /// <param name="clientToken"></param>
        /// <param name="gbxml"></param>
        /// <param name="gbxmlFileName"></param>
        /// <returns></returns>
        public int CreateDashboardRun(int projectId, string runTitle, Guid clientToken, XmlDocument gbxml, string gbxmlFileName) {

            // Unlike the other calls, this uploads the gbXML as a multipart form and lets failures
            // propagate: EnsureSuccessStatusCode throws on a non-success status, and .Result
            // blocks the calling thread until the request completes.
            var requestUri = DashboardApiUri + DashboardApiCreateBaseRunUri;
            _log.LogInfo("*GBSAPI* CreateDashboardRun Request URI: " + requestUri);
            // The signature covers this exact URI, so the URI posted below must not differ from
            // it.
            var requestSignature = SignUrlRequest(requestUri, HttpMethod.Post, default(ParsingMode));

            var jsonDataContract = new Run();

            using (var client = new HttpClient()) {
                // "request" is the multipart boundary; the three text parts are named projectId,
                // runTitle and clientToken.
                var form = new MultipartFormDataContent("request") {
                    { new StringContent(projectId.ToString()), "projectId" },
                    { new StringContent(runTitle), "runTitle" },
                    { new StringContent(clientToken.ToString()), "clientToken" }
                };

                var fs = new MemoryStream();
                gbxml.Save(fs);
                fs.Flush();
                // Rewinds so StreamContent sends the whole saved document instead of starting at
                // the end.
                fs.Position = 0;

                //add content to the http "form"
                using (var streamContent = new StreamContent(fs)) {
                    streamContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
                    // The file part is named GbXml with gbxmlFileName as its file name; disposing
                    // streamContent also disposes the memory stream.
                    streamContent.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("form-data") {
                        FileName = gbxmlFileName,
                        Name = "GbXml"
                    };

                    form.Add(streamContent);
                    client.DefaultRequestHeaders.Add(HttpRequestHeader.Authorization.ToString(), requestSignature);
                    using (var response = client.PostAsync(requestUri, form).Result) {
                        response.EnsureSuccessStatusCode();
                        var responseContent = response.Content.ReadAsStringAsync().Result;

                        jsonDataContract = DataContractJsonDeserialize<Run>(responseContent);
                    }
                }
            }
            // Request errors throw before this point, so 0 here means only that the reply JSON
            // lacked runId.
            return jsonDataContract.runId;
        }


        /// <summary>
        /// Get the simluation status for given run id.
        /// </summary>
        /// <param name="runId"></param>
        /// <returns></returns>
        public static RunStatus GetSimulationStatus(int runId)
        {
            // The second path value is always "0": run 42 gives "/v1/simulation/status/42/0" on
            // the dashboard base; an error status throws WebException from CallGetApi.
            var requestUri = DashboardApiUri + string.Format(DashboardApiSimulationRunStatus, runId, "0");
            _log.LogInfo("*GBSAPI* GetSimulationStatus Request URI: " + requestUri);
            var httpWebResponse = (HttpWebResponse)CallGetApi(requestUri);

            using (var responseStream = httpWebResponse.GetResponseStream()) {
                using (var reader = new StreamReader(responseStream)) {
                    return DataContractJsonDeserialize<RunStatus>(reader.ReadToEnd());
                }
            }
        }


        /// <summary>
        /// Gets the run id by client token.
        /// </summary>
        /// <param name="clientToken"></param>
        /// <returns></returns>
        public int GetRunIdByClientToken(Guid clientToken) {
            var requestUri = DashboardApiUri + string.Format(DashboardApiGetRunIdByClientToken, clientToken);
            _log.LogInfo("*GBSAPI* GetRunIdByDashboardToken Request URI: " + requestUri);
            var httpWebResponse = (HttpWebResponse)CallGetApi(requestUri);
            var responseContent = new StreamReader(httpWebResponse.GetResponseStream()).ReadToEnd();
            // Only runId is returned; the rest of the reply is dropped.
            var deserializeResponse = DataContractJsonDeserialize<Run>(responseContent);
            return deserializeResponse.runId;
        }


        /// <summary>
        /// Gets the run id by dashboard token.
        /// </summary>
        /// <param name="dashboardToken"></param>
        /// <returns></returns>
        public static Run GetRunIdByDashboardToken(Guid dashboardToken) {
            var requestUri = DashboardApiUri + string.Format(DashboardApiGetRunIdByDashboardToken, dashboardToken);
            _log.LogInfo("*GBSAPI* GetRunIdByDashboardToken Request URI: " + requestUri);
            // The response is disposed so that its connection goes back to the pool.
            using (var httpWebResponse = (HttpWebResponse)CallGetApi(requestUri))
            using (var webResponseStream = httpWebResponse.GetResponseStream())
            if (webResponseStream != null) {
                var deserializeResponse = DataContractJsonDeserialize<Run>(new StreamReader(webResponseStream).ReadToEnd());
                return deserializeResponse;
            }

            // Reached only when no response stream is available; runStatus is null in this
            // fallback.
            return new Run { runId = 0, altRunId = 0 };
        }


        /// <summary>
        /// Link a dashboard_token to a run.
        /// </summary>
        /// <param name="runId"></param>
        /// <param name="dashboardToken"></param>
        /// <returns></returns>
        public void AssociateRunIdByWithDashboardToken(int runId, Guid dashboardToken) {
            // Association is a signed GET with the run id and token in the path; an error status
            // surfaces as a WebException from CallGetApi.
            var requestUri = DashboardApiUri + string.Format(DashboardApiSimulationAssociateRun, runId, dashboardToken);
            _log.LogInfo("*GBSAPI* AssociateRunIdByWithDashboardToken Request URI: " + requestUri);
            var httpWebResponse = (HttpWebResponse)CallGetApi(requestUri);
            var responseContent = new StreamReader(httpWebResponse.GetResponseStream()).ReadToEnd();
        }


        /// <summary>
        /// Get the ep loads result sql file for the given run
        /// </summary>
        /// <param name="runId"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public string GetEpLoadsResultsZip(int runId, string filePath) {
            // Uses the Open API base, not the dashboard base: run 7 gives
            // "/v1/run/file/GetSimulationRunFile/7/0/eploads".
            var requestUri = OpenApiUri + string.Format(EPloadsApiResults, runId, "0");
            var httpWebResponse = (HttpWebResponse)CallGetApi(requestUri);

            using (var responseStream = httpWebResponse.GetResponseStream()) {
                using (var reader = new StreamReader(responseStream)) {
                    var file = DataContractJsonDeserialize<SimulationRunFileItem>(reader.ReadToEnd());
                    // GetFileName keeps only the last segment of the server-supplied name, so
                    // "out/loads.zip" becomes "loads.zip" and the file lands directly in filePath;
                    // empty, "." and ".." name no file and are rejected.
                    var fileName = Path.GetFileName(file.FileName);
                    if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..") {
                        throw new InvalidDataException("Invalid result file name.");
                    }
                    var localPath = string.Format("{0}\\{1}", filePath, fileName);

                    if (File.Exists(localPath)) {
                        File.Delete(localPath);
                    }

                    File.WriteAllBytes(localPath, file.FileStream);

                    return localPath;
                }
            }
        }

        #endregion

        #region "Private Methods"

        /// <summary>
        /// Load url configuration
        /// </summary>
        /// <param name="configFilePath"></param>
        /// <returns></returns>
        private bool LoadConfiguration(string configFilePath) {
            // Reads gbsOpenApiUri, gbsDashboardOpenApiUri and gbsECRUrl from appSettings of the
            // file at configFilePath; a missing key makes the indexer return null and .Value
            // throw, which is caught, so fields assigned before the failing key keep their new
            // values and later ones stay unchanged. Returns true only when all three were read.
            var settingsLoaded = false;
            try {
                var configFile = new ExeConfigurationFileMap { ExeConfigFilename = configFilePath };
                var config = ConfigurationManager.OpenMappedExeConfiguration(configFile, ConfigurationUserLevel.None);
                OpenApiUri = config.AppSettings.Settings["gbsOpenApiUri"].Value;
                DashboardApiUri = config.AppSettings.Settings["gbsDashboardOpenApiUri"].Value;
                EcrUrl = config.AppSettings.Settings["gbsECRUrl"].Value;
                settingsLoaded = true;

                _log.LogInfo("*GBSAPI* GBS Open Rest Api: " + OpenApiUri);
                _log.LogInfo("*GBSAPI* GBS Dashboard Open Rest Api: " + DashboardApiUri);
            } catch (Exception ex) {
                var msg = ex.Message;
            }

            return (settingsLoaded);
        }


        /// <summary>
        /// Signs the URI for GET and sends synchronously; GetResponse throws WebException for error
        /// statuses, and the caller owns the returned response.
        /// </summary>
        private static WebResponse CallGetApi(string requestUri) {
            var webRequest = (HttpWebRequest)WebRequest.Create(requestUri);
            var requestSignature = SignUrlRequest(requestUri, HttpMethod.Get, default(ParsingMode));
            webRequest.Headers[HttpRequestHeader.Authorization] = requestSignature;

            return webRequest.GetResponse();
        }


        /// <summary>
        /// Serializes the object and posts as a webrequest.
        /// </summary>
        /// <param name="requestUri"></param>
        /// <param name="type"></param>
        /// <param name="o"></param>
        /// <param name="contentType"></param>
        /// <returns></returns>
        private static WebResponse CallPostApi(string requestUri, Type type, object o, string contentType) {
            // Only an exact "application/json" selects the JSON serializer; any other content type
            // gets DataContractSerializer XML, and type must be the contract type of o.
            var requestBody = (string)null;
            using (var newStream = new MemoryStream())
            {
                if ("application/json".Equals(contentType)) {
                    var jsonSerializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(type);
                    jsonSerializer.WriteObject(newStream, o);
                } 
                else {
                    var ser = new System.Runtime.Serialization.DataContractSerializer(type);
                    ser.WriteObject(newStream, o);
                }

                // Both serializers write UTF-8 bytes; they are decoded here and written again as
                // UTF-8 by the StreamWriter below.
                requestBody = Encoding.UTF8.GetString(newStream.ToArray());
            }

            var webRequest = (HttpWebRequest)WebRequest.Create(requestUri);
            // Authorization, method and content type are set before GetRequestStream, since
            // HttpWebRequest rejects such changes once the request stream is open.
            var requestSignature = SignUrlRequest(requestUri, HttpMethod.Post, default(ParsingMode));
            webRequest.Headers[HttpRequestHeader.Authorization] = requestSignature;
            webRequest.Method = "POST";
            webRequest.ContentType = contentType;

            using (var newStream = webRequest.GetRequestStream())
            {
                using (var newWriter = new StreamWriter(newStream))
                {
                    // Disposing the writer flushes the body and closes the request stream, which
                    // must happen before GetResponse sends the request.
                    newWriter.Write(requestBody);
                }
            }
            
            return webRequest.GetResponse();
        }


        /// <summary>
        /// Signs with an empty parameter list and empty last two arguments, then reshapes the
        /// query-style result into a header: "a=1&amp;b=2" becomes a="1&amp;b="2, then a="1",b="2,
        /// and finally OAuth a="1",b="2".
        /// </summary>
        private static string SignUrlRequest(string requestUri, HttpMethod httpMethod, ParsingMode parsingMode) {
            var wService = AdWebServicesBase.GetInstance();
            var list = new List<RequestParam>();
            var requestStr = wService.SignRequest(requestUri, list, httpMethod, parsingMode, "", "");

            requestStr = requestStr.Replace("=", "=\"");
            requestStr = requestStr.Replace("&", "\",");
            requestStr = $"OAuth {requestStr}\"";

            return requestStr;
        }


        /// <summary>
        /// Deserialize the response content into type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="response"></param>
        /// <returns></returns>
        private static T DataContractDeserialize<T>(string response) {
            T result;

            // Encodes with Encoding.Default like the JSON helper and reads one object of type T;
            // for int the body is the serializer's single int element.
            using (var stream = new MemoryStream(Encoding.Default.GetBytes(response))) {
                var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(T));

                result = (T)serializer.ReadObject(stream);
            }

            return result;
        }


        private static T DataContractJsonDeserialize<T>(string response) {
            T result;

            try {
                // Errors are rethrown unchanged to the caller; members absent from the JSON keep
                // their default values.
                using (var stream = new MemoryStream(Encoding.Default.GetBytes(response))) {
                    var serializer = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(T));

                    result = (T)serializer.ReadObject(stream);
                }

                return result;
            } catch(Exception){
                throw;
            }
        }


        /// <summary>
        /// Used by CreateProject, whose reply is an XML-serialized int; any other body throws,
        /// which CreateProject turns into 0.
        /// </summary>
        private static int DeserializeHttpWebResponse(HttpWebResponse response) {
            var xmlValue = "";

            using (var responseStream = response.GetResponseStream()) {
                using (var reader = new StreamReader(responseStream)) {
                    xmlValue = reader.ReadToEnd();
                }
            }
            return DataContractDeserialize<int>(xmlValue);
        }

        #endregion

        #region "Open REST API URIs"
        static string gbsHomePage, gbsUrl, OpenApiUri, DashboardApiUri, EcrUrl;

        /// <summary>
        /// Path templates appended to OpenApiUri or DashboardApiUri; {0} and {1} are filled by
        /// string.Format in the calling method.
        /// </summary>
        static string GbsOpenApiGetProjectList = "/v1/project/list/{0}";
        static string GbsOpenApiCreateProjectUri = "/v1/project/create/{0}";
        static string GbsOpenApiCreateBaseRunUri = "/v1/run/create/base/{0}";

        static string DashboardApiCreateBaseRunUri = "/v1/run";
        static string DashboardApiRunStatusUri = "/v1/run/{0}/{1}/status";
        static string DashboardApiGetRunIdByClientToken = "/v1/run?clientToken={0}";
        static string DashboardApiSendClientToken = "/v1/oneEnergy/{0}/clientForm";
        static string DashboardApiGetRunIdByDashboardToken = "/v1/simulation/{0}";
        static string DashboardApiAssociateRunIdWithDashboardToken = "/v1/Run/Associate/{0}/{1}";
        static string DashboardApiSimulationCreateRun = "/v1/simulation/create";
        static string DashboardApiSimulationRunStatus = "/v1/simulation/status/{0}/{1}";
        static string DashboardApiSimulationAssociateRun = "/v1/simulation/associate/{0}/{1}";

        static string EPloadsApiResults = "/v1/run/file/GetSimulationRunFile/{0}/{1}/eploads";

        /// <summary>
        /// Open Rest Api log comments
        /// </summary>
        private static LogCommentToJournal _log;
        #endregion
    }
}
