/*
 * A mutable holder for one task type's argument array; it keeps the reference it was last given,
 * including null, without copying.
 */
namespace InsolationAnalysis
{
    public class ExternalEventParameters
    {
        protected object[] m_params;

        public ExternalEventParameters()
        {
            m_params = null;
        }

        public void SetParameters(object[] parameters)
        {
            m_params = parameters;
        }

        public object[] GetParameters()
        {
            return m_params;
        }
    }
}
