/*
 * Enumerates entitlement results, from granted access to connection or token failures.
 */
namespace Autodesk.Revit
{
    public enum ServiceEntitlement
    {
        Entitled,
        NotEntitled,
        ConnectionFailure,
        TokenExpired,
        OtherFailure,
        Online,
    }
}
