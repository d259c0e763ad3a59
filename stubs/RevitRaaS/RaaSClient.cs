// Stand-in for the cloud rendering client. Sign-in is plain: no one is signed in until the sign-in
// dialog signs a local user in. "The cloud" is a folder on this machine (RenderService.Folder):
// a submitted job is written there and finishes RenderTime later with its results.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitRaaS
{
    public class RaaSResult
    {
        public bool Error { get; internal set; }
        public string Message { get; internal set; } = "";
    }

    public class RaaSClient
    {
        private static string signedInUser;

        /// <summary>When set (by a test), answers the sign-in dialog with a user id, or null for Cancel.</summary>
        public static Func<string> LoginAnswer;

        private readonly UIApplication app;

        public RaaSClient(UIApplication app)
        {
            this.app = app;
        }

        public bool IsLoggedIn() => signedInUser != null;

        public string GetUserId() => signedInUser ?? "";

        /// <summary>Asks for the user's id (e-mail) and signs that user in; false on Cancel.</summary>
        public bool ShowLoginDialog()
        {
            var user = LoginAnswer != null ? LoginAnswer() : AskUser();
            if (string.IsNullOrWhiteSpace(user)) return false;
            signedInUser = user.Trim();
            return true;
        }

        private static string AskUser()
        {
            using (var form = new System.Windows.Forms.Form { Text = "Sign in", Width = 360, Height = 140, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
            {
                var box = new TextBox { Left = 12, Top = 30, Width = 320 };
                var ok = new Button { Text = "Sign in", Left = 176, Top = 60, DialogResult = DialogResult.OK };
                var cancel = new Button { Text = "Cancel", Left = 256, Top = 60, DialogResult = DialogResult.Cancel };
                form.Controls.AddRange(new Control[] { new Label { Text = "User id (e-mail):", Left = 12, Top = 10, AutoSize = true }, box, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                return form.ShowDialog() == DialogResult.OK ? box.Text : null;
            }
        }

        public RenderHeader MakeEmptyRenderHeader(string consumerKey, string addinVersion, bool email) =>
            new RenderHeader { UserInfo = new UserInfo { UserId = GetUserId() } };

        /// <summary>Writes the active model, seen from the given 3D view, as the scene file to upload.</summary>
        public RaaSResult ExportCurrentDocumentToSpd(ref string fileName, ref RenderSetting settings, int viewId)
        {
            var doc = app.ActiveUIDocument?.Document;
            if (doc == null) return new RaaSResult { Error = true, Message = "No active model." };
            if (!(doc.GetElement(new ElementId(viewId)) is View3D)) return new RaaSResult { Error = true, Message = "No 3D view " + viewId + "." };
            System.IO.Directory.CreateDirectory(RenderService.Folder);
            fileName = System.IO.Path.Combine(RenderService.Folder, doc.Title + ".spd");
            Host.ModelFile.Save(doc, fileName);
            return new RaaSResult { Message = "Exported " + fileName };
        }

        /// <summary>
        /// Puts one job per rendering into the monitor at once, then uploads and submits them in the
        /// background: each job gets its id, runs, and is followed until it finishes.
        /// </summary>
        public Task UploadAndSubmitRenderAsync(string fileName, RenderHeader header, bool email, JobMonitor.JobMonitor monitor)
        {
            if (!System.IO.File.Exists(fileName)) return Task.FromException(new System.IO.FileNotFoundException("No scene file.", fileName));
            var work = header.Scenes.SelectMany(s => s.Renderings.Select(r => new { Scene = s, Rendering = r, Job = new RaasJob() })).ToList();
            foreach (var w in work) monitor.Jobs.Add(w.Job);
            var user = header.UserInfo.UserId;
            return Task.Run(() =>
            {
                foreach (var w in work)
                    w.Job.Submit(() => RenderService.Submit(user, w.Scene.SceneInfo.SceneId, w.Rendering));
                foreach (var w in work)
                {
                    while (w.Job.CurrentCompletionState == JobMonitor.JobBase.CompletionState.Running)
                    {
                        Thread.Sleep(100);
                        w.Job.UpdateStatus(false, null);
                    }
                }
            });
        }

        /// <summary>Adds a job submitted earlier (maybe in another session) to the monitor; returns its state.</summary>
        public JobMonitor.JobBase.CompletionState ReconnectToJob(string jobId, JobMonitor.JobMonitor monitor)
        {
            var job = new RaasJob(jobId);
            job.UpdateStatus(false, null);
            monitor.Jobs.Add(job);
            return job.CurrentCompletionState;
        }
    }

    public class RaasJob : JobMonitor.JobBase
    {
        internal RaasJob()
        {
            Id = string.Empty;
            CurrentCompletionState = CompletionState.NotStarted;
        }

        internal RaasJob(string id)
        {
            Id = id;
            CurrentCompletionState = CompletionState.Running;
        }

        private readonly object stateLock = new object();

        public string Id { get; private set; }
        public string FullImageRemoteUrl { get; private set; } = "";
        public string Message { get; private set; } = "";

        /// <summary>Submits the job unless it was cancelled first; a cancel waits until the submission is done.</summary>
        internal void Submit(Func<string> submit)
        {
            lock (stateLock)
            {
                if (CurrentCompletionState == CompletionState.Canceled) return;
                Id = submit();
                CurrentCompletionState = CompletionState.Running;
            }
        }

        /// <summary>Asks the service for the job's state; a finished job gets its results' address.</summary>
        public void UpdateStatus(bool download, string localFolder)
        {
            lock (stateLock)
            {
                if (string.IsNullOrEmpty(Id) || CurrentCompletionState == CompletionState.Canceled) return;
                string url, message;
                CurrentCompletionState = RenderService.Status(Id, out url, out message);
                FullImageRemoteUrl = url ?? "";
                Message = message ?? "";
            }
        }

        public void TryCancel()
        {
            lock (stateLock)
            {
                if (!string.IsNullOrEmpty(Id) && !RenderService.Cancel(Id)) return;
                CurrentCompletionState = CompletionState.Canceled;
            }
        }
    }
}
