using System.Threading;

namespace EnergyCostRange
{
    /// <summary>
    /// Stores one pending request as an int so that it can be handed between threads atomically.
    /// </summary>
    public class Request
    {
        private int m_request;

        /// <summary>
        ///     Take the request and clear the stored value
        /// </summary>
        public RequestId Take()
        {
            // Reading and resetting happen in one atomic step, so each request is taken only once.
            // The value 0 means no pending request.
            return (RequestId) Interlocked.Exchange(ref m_request, 0);
        }

        public void Make(RequestId request)
        {
            Interlocked.Exchange(ref m_request, (int) request);
        }
    }
}
