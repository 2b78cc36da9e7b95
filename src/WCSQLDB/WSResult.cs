namespace WCSQLDB
{
    /// <summary>
    /// The outcome of a database call.
    /// </summary>
    public class WSResult
    {
        public WSResult(bool success)
        {
            Success = success;
        }

        public bool Success { get; private set; }
    }
}
