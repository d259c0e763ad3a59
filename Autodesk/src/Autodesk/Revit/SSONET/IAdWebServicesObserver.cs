using System.Runtime.InteropServices;

namespace Autodesk.Revit.SSONET
{

  /// <summary>
  /// Interface for an ADWebServices observer.
  /// </summary>
  public interface IAdWebServicesObserver
  {
    /// <summary>
    /// Returns the identifier of this observer.
    /// </summary>
    System.Guid GetId();

    /// <summary>
    /// Called after the user successfully logs in.
    /// </summary>
    void LoggedIn();

    /// <summary>
    /// Called after the user has logged out.
    /// </summary>
    void LoggedOut();

    /// <summary>
    /// Called after the user successfully creates
    /// a new account.
    /// </summary>
    void AccountCreated();

    /// <summary>
    /// Called after the token is successfully refreshed.
    /// </summary>
    void TokenRefreshed();

    /// <summary>
    /// Called after the website server URL
    /// is changed.
    /// </summary>
    void ServerChanged();

    /// <summary>
    /// Called before the user is logged out.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    bool AboutToLogout();

    /// <summary>
    /// Called while the user is logging out.
    /// </summary>
    void LoggingOut();
  }
}
