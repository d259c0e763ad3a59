// Stand-in for the missing halves of 005's partial classes: the release of native objects
// (none exist here) and the observer proxy's interface members, which forward nothing.
namespace Autodesk.Revit
{
    public partial class AdWebServicesBase
    {
        protected virtual unsafe void ReleaseUnmanagedResources(bool disposing)
        {
            m_pOwnedObject = null;
        }
    }
}

namespace Autodesk.Revit.SSONET
{
    internal partial class IAdWebServicesObserverProxy
    {
        private readonly System.Guid id = System.Guid.NewGuid();

        protected virtual unsafe void ReleaseUnmanagedResources(bool disposing)
        {
            m_pOwnedObject = null;
        }

        public System.Guid GetId() => id;
        public void LoggedIn() { }
        public void LoggedOut() { }
        public void AccountCreated() { }
        public void TokenRefreshed() { }
        public void ServerChanged() { }
        public bool AboutToLogout() => true;
        public void LoggingOut() { }
    }
}
