namespace Autodesk.Revit
{
    /// <summary>
    /// Specifies how to parse arguments.
    /// </summary>
    public enum ParsingMode
    {
        /// <summary>
        /// Zero makes ParseForRequestContent the default value of an unassigned ParsingMode.
        /// </summary>
        ParseForRequestContent = 0x0,
        ParseForInlineQuery = 0x01,
        ParseForHeaderArguments = 0x02,
        ParseForSignatureBaseString = 0x03
    }
}
