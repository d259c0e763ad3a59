namespace Autodesk.Revit
{
    /// <summary>
    /// Represents the HTTP methods used to interact
    /// with web services.
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// Explicit values keep each member's number fixed if members are reordered.
        /// </summary>
        Get = 0x0,
        Post = 0x01,
        Head = 0x02,
        Put = 0x03,
        Remove = 0x04
    }
}
