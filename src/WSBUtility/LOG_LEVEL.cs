namespace WSBUtility
{
    /// <summary>
    /// The level written with each line of the log.
    /// </summary>
    public enum LOG_LEVEL
    {
        ERROR,
        WARNING
    }
}
