// Stand-in for the cloud job monitor library: a monitor holds the jobs of one analysis, each with its
// completion state. The jobs themselves (RevitRaaS.RaasJob) move their own states.
using System.Collections.Generic;

namespace JobMonitor
{
    public class JobMonitor
    {
        /// <param name="pollInterval">How often a job's state is asked for, in milliseconds; the jobs here are asked on every poll.</param>
        public JobMonitor(double pollInterval)
        {
        }

        /// <summary>The jobs, in the order they were submitted or reconnected.</summary>
        public IList<JobBase> Jobs { get; } = new List<JobBase>();
    }

    public abstract class JobBase
    {
        public enum CompletionState { NotStarted, Running, Downloading, Succeeded_2, Failed, Canceled }

        private volatile int state;

        /// <summary>Set by the job as it runs (from the worker thread) and read by the add-in when idle.</summary>
        public CompletionState CurrentCompletionState
        {
            get { return (CompletionState)state; }
            set { state = (int)value; }
        }
    }
}
