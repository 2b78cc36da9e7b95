namespace WSBSystem
{
    /// <summary>
    /// What a view switch is for.
    /// </summary>
    public enum EditCmd
    {
        DISPLAY
    }
}
