namespace EnergyCostRange
{
    /// <summary>
    /// A request handed between threads through Request; 0 means no pending request.
    /// </summary>
    public enum RequestId : int
    {
        None = 0
    }
}
